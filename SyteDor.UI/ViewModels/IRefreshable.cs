namespace SyteDor.UI.ViewModels;

/// <summary>Page that can refresh its data on demand.</summary>
public interface IRefreshable
{
    void Refresh();
}
