using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace __XamlGeneratedCode__ {
    public partial class __Type38cb333764684a4e9899437c2e196037 : global::Xamarin.Forms.ResourceDictionary {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled) {
                var assemblyName = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(__Type38cb333764684a4e9899437c2e196037)).Assembly.GetName();
                var query = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery { AssemblyName = assemblyName, ResourcePath = "Themes/Colours.xaml", Instance = this };
                if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(query)) {
                    __InitComponentRuntime();
                    return;
                }
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
                __InitComponentRuntime();
                return;
            }

            var colourPrimary = Color.FromHex("#5F50E1");
            var colourPrimaryDark = Color.FromHex("#4432B9");
            var white = Color.FromHex("#FFFFFF");
            var black = Color.FromHex("#222222");
            var grey = Color.FromHex("#999999");

            Add("ColourPrimary", colourPrimary);
            Add("ColourPrimaryDark", colourPrimaryDark);
            Add("White", white);
            Add("Black", black);
            Add("Grey", grey);

            var blackLabelStyle = new Style(typeof(Label));
            blackLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = ThemeBinding(black, white) });
            Add("BlackLabelStyle", blackLabelStyle);

            var greyLabelStyle = new Style(typeof(Label));
            greyLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = ThemeBinding(grey, grey) });
            Add("GreyLabelStyle", greyLabelStyle);

            var separatorStyle = new Style(typeof(BoxView));
            separatorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(Color.LightGray, Color.LightGray) });
            separatorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });
            separatorStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 5d, 0d, 0d) });
            Add("SeparatorStyle", separatorStyle);

            var verticalLineStyle = new Style(typeof(BoxView));
            verticalLineStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(black, white) });
            verticalLineStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 2d });
            Add("VerticalLineStyle", verticalLineStyle);

            var outlineButtonStyle = new Style(typeof(Button));
            outlineButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(white, black) });
            outlineButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = ThemeBinding(colourPrimary, colourPrimary) });
            outlineButtonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = colourPrimary });
            outlineButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 2d });
            outlineButtonStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5d) });
            Add("OutlineButtonStyle", outlineButtonStyle);

            var tabsStyle = new Style(typeof(global::Valsano.Controls.Tabs));
            tabsStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(white, black) });
            tabsStyle.Setters.Add(new Setter { Property = global::Valsano.Controls.Tabs.UnselectedTextColourProperty, Value = ThemeBinding(black, white) });
            Add("TabsStyle", tabsStyle);

            var cardStyle = new Style(typeof(Frame));
            cardStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(white, black) });
            cardStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(10d) });
            cardStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(5d) });
            cardStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 4f });
            Add("CardStyle", cardStyle);

            var searchBarStyle = new Style(typeof(SearchBar));
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.CancelButtonColorProperty, Value = ThemeBinding(grey, grey) });
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.PlaceholderColorProperty, Value = ThemeBinding(grey, grey) });
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.TextColorProperty, Value = ThemeBinding(black, white) });
            searchBarStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 10d) });
            Add("SearchBarStyle", searchBarStyle);

            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = ThemeBinding(black, white) });
            entryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = colourPrimary });
            entryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(white, black) });
            Add("EntryStyle", entryStyle);

            var editorStyle = new Style(typeof(Editor));
            editorStyle.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = ThemeBinding(black, white) });
            editorStyle.Setters.Add(new Setter { Property = Editor.PlaceholderColorProperty, Value = colourPrimary });
            editorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(white, black) });
            Add("EditorStyle", editorStyle);

            var contentPageStyle = new Style(typeof(ContentPage));
            contentPageStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(white, black) });
            Add("ContentPageStyle", contentPageStyle);

            var tabbedPageStyle = new Style(typeof(TabbedPage));
            tabbedPageStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(white, black) });
            Add("TabbedPageStyle", tabbedPageStyle);

            var contentViewStyle = new Style(typeof(ContentView));
            contentViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(white, black) });
            Add("ContentViewStyle", contentViewStyle);

            var tableViewStyle = new Style(typeof(TableView));
            tableViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            Add("TableViewStyle", tableViewStyle);
        }

        private static BindingBase ThemeBinding(object light, object dark) {
            var extension = new AppThemeBindingExtension { Light = light, Dark = dark };
            return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null);
        }
    }
}
