/*
 * One-way WPF converter that turns a FriendType into a Japanese label for mutual follow, followed
 * by, following, or no relation.
 */
using System;
using System.Windows.Data;

namespace WTwitter.ViewModel
{
	[ValueConversion(typeof(FriendType), typeof(string))]
	public sealed class FriendTypeToCategoryStringConverter : IValueConverter
	{
		#region IValueConverter メンバ

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null value or a non-FriendType value fails at this unboxing cast, and an undefined
			// enum value reaches the default branch and throws.
			var type = (FriendType)value;
			switch (type)
			{
				case FriendType.Friend:
					return "相互フォロー";
				case FriendType.Followed:
					return "被フォロー";
				case FriendType.Following:
					return "フォロー中";
				case FriendType.None:
					return "フォロー関係なし";
				default:
					throw new InvalidOperationException();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
