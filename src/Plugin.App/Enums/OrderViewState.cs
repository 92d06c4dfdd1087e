/*
 * Target view of an order navigation; each cancel cause carries one as NavigateTo.
 */
namespace Plugin.App.Enums
{
    public enum OrderViewState
    {
        NoDishCause,
        CauseComment
    }
}
