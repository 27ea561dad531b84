/*
 * Chooses the commands template for a timeline item view model by the type of its item. Twitter
 * statuses and search results share StatusItemCommandsTemplate, direct messages use
 * MessageItemCommandsTemplate, and any other type throws NotSupportedException.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace WTwitter.View
{
    class TimelineItemCommandsViewSelector : DataTemplateSelector
    {
        #region DataTemplateSelector メンバ

        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var viewModel = (item as WTwitter.ViewModel.TimelineItemViewModel);

            switch (viewModel.Item.Type)
            {
                case Model.Framework.ItemType.TwitterStatus:
                case Model.Framework.ItemType.SearchTwitter:
                    // FindResource throws if the key cannot be found, so both template keys must
                    // resolve from the application's resources.
                    return Application.Current.FindResource("StatusItemCommandsTemplate") as DataTemplate;
                case Model.Framework.ItemType.DirectMessage:
                    return Application.Current.FindResource("MessageItemCommandsTemplate") as DataTemplate;
                case Model.Framework.ItemType.Other:
                    throw new NotSupportedException();
                default:
                    throw new NotSupportedException();
            }
        }

        #endregion
    }
}
