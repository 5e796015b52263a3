/*
 * A Parse-backed news entry whose properties each read one stored field by its key constant, with
 * nothing cached. Missing fields fall back to null, 0 or an empty list instead of throwing.
 */
using System;
using System.Collections.Generic;
using Parse;

namespace Handelabra.Sentinels.View
{
	[ParseClassName("NewsItem")]
	public class NewsItem : BaseParseObject
	{
		/// <summary>
		/// These strings are the field names read from the Parse object, so they have to match the
		/// stored data exactly.
		/// </summary>
		public const string TitleKey = "title";
		public const string DescriptionKey = "description";
		public const string ButtonTitleKey = "buttonTitle";
		public const string ButtonURLKey = "buttonURL";
		public const string ImageKey = "image";
		public const string WeightKey = "weight";
		public const string MinBuildKey = "minBuild";
		public const string MaxBuildKey = "maxBuild";
		public const string PlatformsKey = "platforms";
		public const string StoresKey = "stores";
		public const string OwnedExpansionsKey = "ownedExpansions";
		public const string MissingExpansionsKey = "missingExpansions";
		public const string StartDateKey = "startDate";
		public const string EndDateKey = "endDate";

        #region Public Constructors

        public NewsItem()
            :base()
        {
        }

        #endregion

		#region News Item

		public string Title {
			get {
				return GetValue<string>(TitleKey);
			}
		}

		public string Description {
			get {
				return GetValue<string>(DescriptionKey);
			}
		}

		public string ButtonTitle {
			get {
				return GetValue<string>(ButtonTitleKey);
			}
		}

		public string ButtonURL {
			get {
				return GetValue<string>(ButtonURLKey);
			}
		}

		public ParseFile Image {
			get {
				return GetValue<ParseFile>(ImageKey);
			}
		}

		/// <summary>
		/// Null when there is no image file or the file has no URL; otherwise the file's absolute
		/// URL as a string.
		/// </summary>
		public string ImageURL {
			get {
				string result = null;
				ParseFile image = this.Image;
				if (image != null && image.Url != null) {
					result = image.Url.AbsoluteUri;
				}
				return result;
			}
		}

		/// <summary>
		/// A missing weight, minimum build or maximum build reads as 0, the same as a stored 0, so
		/// the two cases look alike.
		/// </summary>
		public int Weight {
			get {
				return GetValue<int>(WeightKey, 0);
			}
		}

		public int MinBuild {
			get {
				return GetValue<int>(MinBuildKey, 0);
			}
		}

		public int MaxBuild {
			get {
				return GetValue<int>(MaxBuildKey, 0);
			}
		}

		/// <summary>
		/// GetStringList turns each stored element into a string with ToString and returns an empty
		/// list when the key is missing.
		/// </summary>
		public IEnumerable<string> Platforms {
			get {
				return GetStringList(PlatformsKey);
			}
		}

		public IEnumerable<string> Stores {
			get {
				return GetStringList(StoresKey);
			}
		}

		public IEnumerable<string> OwnedExpansions {
			get {
				return GetStringList(OwnedExpansionsKey);
			}
		}

		public IEnumerable<string> MissingExpansions {
			get {
				return GetStringList(MissingExpansionsKey);
			}
		}

		/// <summary>
		/// Nullable, so an unset date reads as null.
		/// </summary>
		public DateTime? StartDate {
			get {
				return GetValue<DateTime?>(StartDateKey);
			}
		}

		public DateTime? EndDate {
			get {
				return GetValue<DateTime?>(EndDateKey);
			}
		}

		#endregion

	}
}
