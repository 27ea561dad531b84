/*
 * Builds the application's resource dictionary from the existing resources, a common template
 * file, every XAML file in the Skins folder and then the files of the chosen skin folder. It then
 * creates the main view model and window. If the view model fails to initialize, it shows a
 * Japanese message asking the user to retry later and shuts down without opening a window. Once
 * shown, the window closes when the view model raises RequestClose.
 */
using System;
using System.Collections;
using System.Windows;
using System.IO;
using System.Xml;
using System.Windows.Markup;
using WTwitter.Model.Twitter.Json;
using WTwitter.Model.UserData;
using WTwitter.View;
using WTwitter.ViewModel;

namespace WTwitter
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var config = Option.Instance;

            string skin = "Default";
            // Falls back to the Default folder when the configured skin folder is absent; e.g.
            // Skin "Dark" with no Skins\Dark folder loads Skins\Default.
            if (Directory.Exists(AppInfo.BaseUri + "\\Skins\\" + config.Skin))
            {
                skin = config.Skin;
            }

            var appDictionary = new ResourceDictionary();
            // Copying the current entries keeps them as direct entries of the new dictionary, and
            // WPF looks up direct entries before merged ones, so these win over any skin key.
            foreach (DictionaryEntry entry in this.Resources)
            {
                appDictionary[entry.Key] = entry.Value;
            }

            appDictionary.MergedDictionaries.Add(LoadComponent(new Uri("/Resources/CommonTemplates.xaml", UriKind.Relative)) as ResourceDictionary);

            // Merged dictionaries added later take precedence on duplicate keys, so the chosen
            // skin's files override the shared Skins files, which override CommonTemplates.
            foreach (var fileName in Directory.GetFiles(AppInfo.BaseUri + "\\Skins", "*.xaml"))
            {
                using (var reader = XmlReader.Create(fileName))
                {
                    ResourceDictionary dic = XamlReader.Load(reader) as ResourceDictionary;
                    appDictionary.MergedDictionaries.Add(dic);
                }
            }

            foreach (var fileName in Directory.GetFiles(AppInfo.BaseUri + "\\Skins\\" + skin, "*.xaml"))
            {
                using (var reader = XmlReader.Create(fileName))
                {
                    ResourceDictionary dic = XamlReader.Load(reader) as ResourceDictionary;
                    appDictionary.MergedDictionaries.Add(dic);
                }
            }
            // Assigned only after all merging, so the whole set replaces the application resources
            // in one step.
            this.Resources = appDictionary;

            // Must run before any view model asks ViewConnector to show a window, since showing
            // raises an event that this call subscribes to.
            ViewFactory.Instance.Initialize();
            var viewModel = new MainWindowViewModel(config);
            if (viewModel.Initialize() == false)
            {
                MessageBox.Show("初期化に失敗しました。時間をおいて再起動を試してみてください");
                Shutdown();
                return;
            }

            var mainWindow = new MainWindow(viewModel);
            mainWindow.DataContext = viewModel;
            // Declared as null first so the lambda can refer to itself and unsubscribe after the
            // first RequestClose.
            EventHandler eventHandler = null;

            eventHandler = (sender, eArg) => 
            { 
                mainWindow.Close();
                viewModel.RequestClose -= eventHandler;
            };

            viewModel.RequestClose += eventHandler;
            mainWindow.Icon = AppInfo.AppIcon;
            mainWindow.Show();
            
        }

        /// <summary>
        /// WPF requires the UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.Run();
        }
    }
}
