/*
 * Bindable model for a user review of an event. Liked, Likes and SelectedImage raise
 * PropertyChanged on every set, even when the value is unchanged; the other settable fields raise
 * nothing. The read-only display strings are rebuilt on each read from the stored fields through
 * DateParser, so they change when those fields do but send no notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Valsano.Common
{
    public class Review : INotifyPropertyChanged
    {
        private bool _liked;
        public bool Liked
        {
            get => _liked;
            set
            {
                _liked = value;
                OnPropertyChanged();
            }
        }

        private int _likes;
        public int Likes
        {
            get => _likes;
            set
            {
                _likes = value;
                OnPropertyChanged();
            }
        }
        public string ReviewId { get; set; }
        public int ValsanoId { get; set; }
        public string ValsanoShortName { get; set; }
        public string UserId { get; set; }
        public string Username { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        public IEnumerable<ReviewImage> Images { get; set; }
        private ReviewImage _selectedImage;
        public ReviewImage SelectedImage
        {
            get => _selectedImage;
            set
            {
                _selectedImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gives "By {Username} on {created date}" plus the suffix from GetUpdatedText, which is
        /// empty when the two dates match.
        /// </summary>
        public string ReviewMeta { get => $"By {Username} on {FormattedCreatedDate}{GetUpdatedText()}"; }

        public string FormattedCreatedDate { get => DateParser.ToDateAndTimeAgo(CreatedDate, "dd MMMM yyyy"); }

        public string FormattedUpdatedDate { get => DateParser.ToDateAndTimeAgo(UpdatedDate, "dd MMMM yyyy"); }

        /// <summary>
        /// A non-blank ReviewId marks an existing review; null, empty or whitespace-only gives
        /// false.
        /// </summary>
        public bool IsUpdate { get => !string.IsNullOrWhiteSpace(ReviewId); }

        /// <summary>
        /// A null Images and an empty sequence both give false.
        /// </summary>
        public bool HasImages { get => Images != null && Images.Any(); }

        /// <summary>
        /// A null ValsanoShortName still yields "@", since string concatenation treats null as
        /// empty.
        /// </summary>
        public string FormattedValsanoShortName { get => "@" + ValsanoShortName; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Any difference between CreatedDate and UpdatedDate, even one tick, adds the suffix;
        /// equal values add nothing.
        /// </summary>
        private string GetUpdatedText()
        {
            if (CreatedDate != UpdatedDate)
            {
                return $" updated {FormattedUpdatedDate}";
            }

            return string.Empty;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass no argument; the
        /// null-conditional call skips raising when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
