/*
 * Layers a page can be placed on, from default through popup and top to hidden.
 */
namespace FennoLix.Page
{
    public enum E_PageLayer
    {
        Default,
        Window,
        Popup,
        Top,
        Hidden,
    }
}
