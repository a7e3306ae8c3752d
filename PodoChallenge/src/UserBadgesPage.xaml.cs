/*
 * Shows a fixed set of twelve badges in a flow list view, and a description panel that slides up
 * over a dimmed backdrop when a badge is tapped. Tapping the backdrop fades it out, slides the
 * panel back down, then hides both. ShowDescription and the backdrop's tap command work on the
 * same two containers: their visibility, the backdrop's opacity and the panel's vertical
 * translation. Each one leaves that state where the other expects to find it.
 */
using System;
using System.Collections.Generic;
using DLToolkit.Forms.Controls;
using PodoChallenge.Renderers;
using PodoChallenge.ViewModels.ItemViewModels;
using Xamarin.Forms;

namespace PodoChallenge
{
    public partial class UserBadgesPage : ContentPage
    {
        public UserBadgesPage()
        {
            InitializeComponent();

            Title = "Mes badges";

            // List des badges
            BadgeFlowListView.FlowItemsSource = new List<BadgeItemViewModel>
            {
                new BadgeItemViewModel("Tout doucement", "Faire plus de 5000 pas en une journée", "badge5000.png", false),
                new BadgeItemViewModel("L'OMS", "Faire plus de 10 000 pas en une journée", "badge10000.png", false),
                new BadgeItemViewModel("Les 10 kilomètres", "Faire plus de 15 000 pas en une journée", "badge15000.png", true),
                new BadgeItemViewModel("Le randonneur", "Faire plus de 30 000 pas en une journée", "badge30000.png", true),
                new BadgeItemViewModel("Le doublé", "Doublez le nombre de pas de la veille", "badgex2.png", false),
                new BadgeItemViewModel("Double OMS", "Faire 10 000 pas 2 jours de suite", "badge10000x2.png", true),
                new BadgeItemViewModel("Le repos", "Faire moins de 500 pas en une journée", "badge500.png", false),
                new BadgeItemViewModel("Challenge Addict", "Lancer l'application Walking Challenge 5 fois en une journée", "badgex5.png", false),
                new BadgeItemViewModel("Courbe montante", "Faire plus de pas 3 jours de suite", "badgex3.png", true),
                new BadgeItemViewModel("25k", "Totaliser plus de 25 000 pas", "badge25000.png", false),
                new BadgeItemViewModel("50k", "Totaliser plus de 50 000 pas", "badge50000.png", false),
                new BadgeItemViewModel("100k", "Totaliser plus de 100 000 pas", "badge100000.png", true)
            };

            // Événements utile 
            DescriptionContainer.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>                 //Celle du conteneur opaque en fond de page
                {
                    // The animation runs on the main thread. FadeTo is not awaited, so the fade
                    // and the slide run together. Only the slide, 150 units down over 150 ms, is
                    // awaited before the containers are hidden.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        DescriptionContainer.FadeTo(0, 150);
                        await DescriptionBadgeContainer.TranslateTo(0, 150, 150);

                        // Both containers are hidden only after the panel has moved off, so the
                        // slide stays visible. The panel is left at TranslationY 150, the offset
                        // ShowDescription starts from.
                        DescriptionBadgeContainer.IsVisible = false;
                        DescriptionContainer.IsVisible = false;
                    });
                }),
                NumberOfTapsRequired = 1
            });
        }

        /// <summary>
        /// Async void is used because this method has an event handler's signature. It takes the
        /// tapped item's description and passes it to ShowDescription.
        /// </summary>
        async void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as BadgeItemViewModel;

            await ShowDescription(item.Description);
        }

        async System.Threading.Tasks.Task ShowDescription(string description)
        {
            DescriptionBadgeLabel.Text = description;
            DescriptionContainer.IsVisible = true;

            // The panel starts 150 units below its resting position, so TranslateTo(0, 0) slides
            // it up into place.
            DescriptionBadgeContainer.TranslationY = 150;
            DescriptionBadgeContainer.IsVisible = true;

            // The backdrop dims only to 0.35 opacity, so the badge list stays faintly visible
            // behind the panel. It is not awaited and runs alongside the 150 ms slide.
            DescriptionContainer.FadeTo(0.35f, 150);
            await DescriptionBadgeContainer.TranslateTo(0, 0, 150);
        }
    }
}
