/*
 * Hooks a component to its injected view model so that view-model property changes reach the
 * component. Both OnInitialized and OnInitializedAsync attach the PropertyChanged handler. Each
 * change with a name is then passed to the subclass's HandlePropertyChanged, and Dispose detaches
 * the handler.
 */
using Microsoft.AspNetCore.Components;

using Brasatra.RMS.App.Client.ViewModel.Base;

using System.ComponentModel;

namespace Brasatra.RMS.App.Client.Components.Base;

public abstract class BaseViewModelComponent<TViewModel> : ComponentBase, IDisposable
    where TViewModel : BaseViewModel
{
    [Inject]
    public required TViewModel ViewModel { get; set; }

    public virtual void Dispose()
    {
        ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // The handler is removed before it is added, so it stays attached once even though both
        // initialisation hooks run.
        ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    protected async void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Notifications whose property name is null are dropped without reaching the subclass.
        if (e.PropertyName is { } name)
        {
            await HandlePropertyChanged(name);
        }
    }

    protected abstract Task HandlePropertyChanged(string name);
}
