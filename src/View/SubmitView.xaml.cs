/*
 * Code-behind for the text entry control. On load it focuses the text box and puts the caret at
 * the end. While the user types, it opens a popup holding a Suggest button whenever the last
 * space-separated word is exactly @.
 */
using System;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WTwitter.Model.Framework;
using WTwitter.Model.Utility;
using WTwitter.Model.Twitter.Utility;
using WTwitter.ViewModel;
using WTwitter.ViewModel.Utility;

namespace WTwitter.View
{
    /// <summary>
    /// SubmitView.xaml の相互作用ロジック
    /// </summary>
    public partial class SubmitView : UserControl
    {
        private Popup _autoComplete = new Popup();

        public SubmitView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(TextArea);
            // A zero-length selection at Text.Length puts the caret after any preset text.
            TextArea.Select(TextArea.Text.Length, 0);
        }

        //@ を 入力したら、次の入力サポートを行う

        private void TextArea_TextChanged(object sender, TextChangedEventArgs e)
        {
            string[] words = TextArea.Text.Split(new[] { ' ' });
            if (words.Length == 0) return;
            string lastWord = words[words.Length - 1];

            // Example: "hello @" splits into hello and @, so the popup opens; "hello @a" and
            // "hello @ " end in @a and an empty word, so nothing happens.
            if (lastWord.Equals("@"))
            {
                //入力補助
                Button button = new Button();
                button.Content = new TextBlock(new Run("Suggest"));

                _autoComplete.Child = button;
                _autoComplete.StaysOpen = true;
                _autoComplete.IsOpen = true;
            }
        }
    }
}
