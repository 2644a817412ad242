/*
 * Provides a plus/minus quantity control. Taps on add and remove change Quantity, and the Quantity
 * setter updates the visible count and raises QuantityChanged. When ParentQuantity is above zero,
 * it caps Quantity at baseValue plus ParentQuantity; setting it to zero resets Quantity to zero.
 * The constructor restyles the buttons or rebuilds the layout for two account codes.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;
using melvoza.Services.Constants;
using static melvoza.Controls.TintedImage;
using melvoza.Models;

namespace melvoza.Controls;

public partial class Counter : ContentView
{
	public static readonly BindableProperty QuantityProperty = BindableProperty.Create(nameof(Quantity), typeof(int), typeof(Counter));
    public static readonly BindableProperty ParentQuantityProperty = BindableProperty.Create(nameof(ParentQuantity), typeof(int), typeof(Counter), propertyChanged: ParentQuantityChanged);

    /// <summary>
    /// Raised from the Quantity setter on every assignment, including assignments that leave the
    /// value unchanged.
    /// </summary>
    public event EventHandler<int> QuantityChanged;

    /// <summary>
    /// Floor used by Remove_Tapped and offset for the Add_Tapped cap. ParentQuantityChanged resets
    /// it to 0.
    /// </summary>
    int baseValue;

    public int Quantity
    {
        get => (int)GetValue(QuantityProperty);
        // Setting QuantityProperty directly, as a binding does, bypasses this setter. The label
        // and the event change only when this CLR property is assigned.
        set
        {
            SetValue(QuantityProperty, value);
            quantityCounter.Text = value.ToString();
            QuantityChanged?.Invoke(this, value);
        }
    }

    public int ParentQuantity
    {
        get { return (int)GetValue(ParentQuantityProperty); }
        set { SetValue(ParentQuantityProperty, value); }
    }

    private static void ParentQuantityChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (Counter)bindable;
        control.ParentQuantity = (int)newValue;

        if(control.ParentQuantity > 0)
        {
            control.quantityCounter.Text = control.Quantity.ToString();
        }

        // The floor returns to 0 on every parent change. A parent quantity of 0 then also forces
        // the count to 0.
        control.baseValue = 0;
        if(control.ParentQuantity == 0)
        {
            control.Quantity = 0;
        }
        else if(control.Quantity > 0)
        {
            // Self-assignment re-runs the setter, which refreshes the label and raises
            // QuantityChanged with the same value.
            control.Quantity = control.Quantity;
            control.quantityCounter.Text = control.Quantity.ToString();
        }
    }

    public Counter()
	{
		InitializeComponent();

        // Assigned inside the constructor, before any handler can be attached, so subscribers
        // never see this initial 0.
        Quantity = 0;

        if (App.AccountCode == "hig003")
        {
            add.BackgroundColor = AppConstants.GetColors().Primary;
            remove.BackgroundColor = AppConstants.GetColors().Primary;
            add.TextColor = AppConstants.GetColors().TextOnPrimary;
            remove.TextColor = AppConstants.GetColors().TextOnPrimary;
        }

        if(App.AccountCode == "lea007")
        {
            // Replaces the XAML content with a three-column grid holding remove, the count and
            // add, in that order.
            Grid parentGrid = new Grid()
            {
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.End,
                ColumnSpacing = 10,
                ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition(75), new ColumnDefinition(75), new ColumnDefinition(75) },
            };
            parentGrid.Children.Add(remove);
            Grid.SetColumn(quantityCounter, 1);
            parentGrid.Children.Add(quantityCounter);
            Grid.SetColumn(add, 2);
            parentGrid.Children.Add(add);
            Content = parentGrid;
        }
	}

    private void Add_Tapped(object sender, TappedEventArgs e)
    {
        if(ParentQuantity > 0)
        {
            // With a parent limit, the count stops at baseValue + ParentQuantity; with
            // ParentQuantity 2 and baseValue 0, a tap at 2 is ignored. Without a limit, the count
            // grows with every tap.
            if(Quantity < baseValue + ParentQuantity)
            {
                Quantity += 1;
                quantityCounter.Text = Quantity.ToString();
            }
        }
        else
        {
            Quantity += 1;
            quantityCounter.Text = Quantity.ToString();
        }
    }

    private void Remove_Tapped(object sender, TappedEventArgs e)
    {
        // The count never goes below baseValue.
        if (Quantity > baseValue)
        {
            Quantity -= 1;
            quantityCounter.Text = Quantity.ToString();
        }
    }
}
