/*
 * Contract for adding dock contents to a list, removing them, and activating a content or making
 * it give up focus.
 */
namespace DockContentManagement
{
    using TORREBEX.Core;

    internal interface IDockContentListManager
    {
        void Activate(IDockContent content);
        void GiveUpFocus(IDockContent content);
        void AddToList(IDockContent content);
        void RemoveFromList(IDockContent content);
    }
}
