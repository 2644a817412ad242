/*
 * Pairs an image source string with a tap handler and holds data only.
 */
using Mopups.Interfaces;
using Mopups.Pages;
using Microsoft.Maui.Controls;
using System;

namespace melvoza.Views.PopUps
{
    public class LeoContactModel
    {
        public string ImgSrc {get; set;}
        /// <summary>
        /// Same delegate type as the MAUI tap gesture event.
        /// </summary>
        public EventHandler<TappedEventArgs> Action { get; set; }
    }
}
