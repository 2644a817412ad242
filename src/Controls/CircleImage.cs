/*
 * Image control on top of CachedImage that keeps its list of image transformations in step with
 * four bindable properties. The constructor builds the list once from the default values, which
 * are a circle crop and no tint. OnPropertyChanged rebuilds the list after any of the four
 * properties changes.
 */
using System.Collections.Generic;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
namespace melvoza.Controls{public class CircleImage : CachedImage{public static readonly BindableProperty HasBGColorProperty=BindableProperty.Create("HasBGColor",typeof(bool),typeof(CircleImage),defaultValue:false);public static readonly BindableProperty BGColorProperty=BindableProperty.Create("BGColor",typeof(Color),typeof(CircleImage),defaultValue:Colors.Transparent);public static readonly BindableProperty IsCircleProperty=BindableProperty.Create("IsCircle",typeof(bool),typeof(CircleImage),defaultValue:true);public static readonly BindableProperty OverlayColorProperty=BindableProperty.Create("OverlayColor",typeof(Color),typeof(CircleImage),defaultValue:Colors.Transparent);public CircleImage():base(){TransformThis();}
/// <summary>
/// Each call replaces the whole list, so transformations added elsewhere are dropped. The circle
/// crop goes first, and a solid tint follows only when OverlayColor is not transparent. For
/// example, IsCircle false with a red overlay leaves just the tint.
/// </summary>
void TransformThis(){if(IsCircle) Transformations=new List<ITransformation> { new CircleTransformation { BorderSize=0 } };else Transformations=new List<ITransformation>();if(OverlayColor!=Colors.Transparent)Transformations.Add(new TintTransformation{HexColor=OverlayColor.ToHex(),EnableSolidColor=true});}
/// <summary>
/// Only these four names trigger a rebuild. Any other name, such as Transformations, falls through,
/// so the reassignment inside TransformThis does not recurse.
/// </summary>
protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName=null){base.OnPropertyChanged(propertyName);if(propertyName==IsCircleProperty.PropertyName||propertyName==OverlayColorProperty.PropertyName||propertyName==HasBGColorProperty.PropertyName||propertyName==BGColorProperty.PropertyName)TransformThis();}
/// <summary>
/// Setting a value through SetValue raises the property change that drives the rebuild.
/// </summary>
public bool HasBGColor{get{return(bool)GetValue(HasBGColorProperty);}set{SetValue(HasBGColorProperty,value);}}public Color BGColor{get{return(Color)GetValue(BGColorProperty);}set{SetValue(BGColorProperty,value);}}
/// <summary>
/// IsCircle defaults to true, so a new control is cropped to a circle unless it is set to false.
/// </summary>
public bool IsCircle{get{return(bool)GetValue(IsCircleProperty);}set{SetValue(IsCircleProperty,value);}}public Color OverlayColor{get{return(Color)GetValue(OverlayColorProperty);}set{SetValue(OverlayColorProperty,value);}}
}
}
