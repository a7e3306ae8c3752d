/*
 * Data holder for one badge entry: its title, description, image reference and whether it is
 * locked, all set once by the constructor for display.
 */
namespace PodoChallenge.ViewModels.ItemViewModels
{
    public class BadgeItemViewModel
    {
        public bool IsLocked { get; set; }
        public string BadgeImage { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public BadgeItemViewModel(string title, string description, string badgeImage, bool isLocked)
        {
            BadgeImage = badgeImage;
            Description = description;
            Title = title;
            IsLocked = isLocked;
        }
    }
}
