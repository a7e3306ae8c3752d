/*
 * A name and id pair for one team choice, both kept as strings.
 */
using PodoChallenge.Models;

namespace PodoChallenge.ViewModels.ItemViewModels
{
    public class TeamItemViewModel
    {
        public string Name { get; set; }
        public string Id { get; set; }

        public TeamItemViewModel(string name, string id)
        {
            Name = name;
            Id = id;
        }
    }
}
