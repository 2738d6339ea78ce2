/*
 * Wraps a ValsanoChallenge for display by copying its fields into a new instance and deriving
 * presentation values from IsEnabled and the current app theme. The constructor fixes a
 * ChallengeType string, while the colour and name properties are computed on every read, so they
 * follow theme changes without being stored.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Themes;

namespace Valsano.Models
{
    /// <summary>
    /// Display wrapper that copies an ValsanoChallenge and adds colours and labels that depend on
    /// IsEnabled and the app theme.
    /// </summary>
    public class Challenge : ValsanoChallenge
    {
        /// <summary>
        /// Set once in the constructor and checked in this order: a challenge with IsCustom false
        /// is core even if IsSubscribed is true; a custom one is subscribed if IsSubscribed,
        /// otherwise custom.
        /// </summary>
        public string ChallengeType { get; }

        public Color ProgressBarColour
        {
            get
            {
                // A disabled challenge is grey in both themes, and an enabled one uses the primary
                // colour for the current theme.
                if (!IsEnabled)
                {
                    return Colours.GreyLightMode;
                }

                return Application.Current.RequestedTheme == AppTheme.Light ? Colours.ColourPrimary : Colours.ColourPrimaryDarkMode;
            }
        }

        public Color LabelColour => IsEnabled ? Colours.BlackLabelColour : Colours.GreyLabelColour;

        public string FormattedName => IsEnabled ? Name : $"[Disabled] {Name}";

        public Challenge(ValsanoChallenge valsanoChallenge)
        {
            Id = valsanoChallenge.Id;
            Name = valsanoChallenge.Name;
            Description = valsanoChallenge.Description;
            CompletionDate = valsanoChallenge.CompletionDate;
            CompletionDateUnavailable = valsanoChallenge.CompletionDateUnavailable;
            IsEnabled = valsanoChallenge.IsEnabled;
            IsCustom = valsanoChallenge.IsCustom;
            RegionFilters = valsanoChallenge.RegionFilters;
            IsSubscribed = valsanoChallenge.IsSubscribed;
            LastSyncDate = valsanoChallenge.LastSyncDate;
            Privacy = valsanoChallenge.Privacy;
            
            ChallengeType = !valsanoChallenge.IsCustom ? "core" : (valsanoChallenge.IsSubscribed ? "subscribed" : "custom");
            CanRepeat = valsanoChallenge.CanRepeat;
            Items = valsanoChallenge.Items;
        }
    }
}
