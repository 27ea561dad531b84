using System.Windows.Controls;

namespace WTwitter.View.Parts {
    /// <summary>
    /// ログイン画面の上のメニューバー
    /// </summary>
    public partial class TitlebarView : UserControl {
        /// <summary>
        /// 初期化
        /// </summary>
        public TitlebarView() {
            // Loads the XAML; it must run before any named element is used.
            InitializeComponent();
        }
    }
}
