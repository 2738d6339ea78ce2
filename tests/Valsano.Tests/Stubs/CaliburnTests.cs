using Caliburn.Micro;
using Caliburn.Micro.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Valsano.Tests.Stubs.ViewModels;
using Valsano.Tests.TestSupport;

namespace Valsano.Tests.Stubs
{
    [Collection("App")]
    public class CaliburnTests
    {
        public CaliburnTests()
        {
            InlineDispatcher.Install();
            IoC.GetInstance = (type, key) => Activator.CreateInstance(type);
        }

        [Fact]
        public void MessagesSplitIntoEventsActionsAndParameters()
        {
            var messages = ActionMessage.Parse("[Event Clicked] = [Action Save('a, b', 3, $dataContext)]; [Event Focused] = [Action Refresh]").ToList();

            Assert.Equal(new[] { "Clicked", "Focused" }, messages.Select(x => x.EventName));
            Assert.Equal(new[] { "Save", "Refresh" }, messages.Select(x => x.MethodName));
            Assert.Equal(new[] { "'a, b'", "3", "$dataContext" }, messages[0].Parameters);
            Assert.Empty(messages[1].Parameters);
            Assert.Throws<FormatException>(() => ActionMessage.Parse("Save").ToList());
        }

        [Fact]
        public async Task AnEventCallsTheViewModelMethodFoundUpTheTreeWithItsArguments()
        {
            var viewModel = new SampleViewModel();
            var page = new ContentPage().LoadFromXaml("""
                <ContentPage xmlns="http://schemas.microsoft.com/dotnet/2021/maui"
                             xmlns:x="http://schemas.microsoft.com/winfx/2009/xaml"
                             xmlns:cal="clr-namespace:Caliburn.Micro.Maui;assembly=Caliburn.Micro.Maui">
                    <VerticalStackLayout>
                        <Entry x:Name="Query" Text="bushy" />
                        <ContentView x:Name="Item">
                            <Button cal:Message.Attach="[Event Clicked] = [Action Save(Query, $dataContext, '7')]" />
                        </ContentView>
                    </VerticalStackLayout>
                </ContentPage>
                """);
            ViewModelBinder.Bind(viewModel, page, null);
            var item = page.FindByName<ContentView>("Item");
            item.BindingContext = "item";

            ((IButtonController)((ContentView)item).Content).SendClicked();
            await viewModel.Saved.Task;

            Assert.Equal(("bushy", "item", 7), viewModel.Arguments);
        }

        [Fact]
        public async Task NavigationSetsNamedValuesAndMovesActivationBetweenScreens()
        {
            var home = new SampleViewModel();
            var homeView = new ContentPage();
            ViewModelBinder.Bind(home, homeView, null);
            await ((IActivate)home).ActivateAsync();
            var navigationPage = new NavigationPage(homeView);
            var navigation = new NavigationPageAdapter(navigationPage);

            await navigation.NavigateToViewModelAsync<SampleViewModel>(new Dictionary<string, object> { { "Name", "Bushy Park" }, { "Count", "3" } });

            var pushed = (SampleViewModel)navigationPage.CurrentPage.BindingContext;
            Assert.IsType<Views.SampleView>(navigationPage.CurrentPage);
            Assert.Equal(("Bushy Park", 3), (pushed.Name, pushed.Count));
            Assert.Equal("Bushy Park", navigationPage.CurrentPage.Title);
            Assert.True(pushed.IsActive);
            Assert.False(home.IsActive);

            await navigation.GoBackAsync();

            Assert.Same(homeView, navigationPage.CurrentPage);
            Assert.True(pushed.Closed);
            Assert.True(home.IsActive);
        }
    }
}

namespace Valsano.Tests.Stubs.ViewModels
{
    public class SampleViewModel : Screen
    {
        public TaskCompletionSource Saved { get; } = new();
        public (string, string, int) Arguments { get; private set; }
        public string Name { get => DisplayName; set => DisplayName = value; }
        public int Count { get; set; }
        public bool Closed { get; private set; }

        public async Task Save(string query, string item, int number)
        {
            await Task.Yield();
            Arguments = (query, item, number);
            Saved.SetResult();
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            Closed = close;
            return base.OnDeactivateAsync(close, cancellationToken);
        }
    }
}

namespace Valsano.Tests.Stubs.Views
{
    public class SampleView : ContentPage
    {
    }
}
