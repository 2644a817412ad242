using Mopups.Interfaces;
using Mopups.Pages;
using Microsoft.Maui.Controls;
using System;
using melvoza.TransactionWindows.Communication;

namespace melvoza.Views.PopUps
{
    public class LeoContactModel
    {
        public string ImgSrc {get; set;}
        public EventHandler<TappedEventArgs> Action { get; set; }
    }
}
