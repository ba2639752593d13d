/*
 * Handler signature for the grid's bubbling double-click event.
 */
namespace Welvarix.Controls
{
    public delegate void MessageDoubleClickEventHandler(object sender, MessageDoubleClickEventArgs e);
}
