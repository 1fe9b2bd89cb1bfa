/*
 * Interface with one method, HideKeyboard, which takes no arguments and returns nothing.
 */
namespace DistanceMobile.Services
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
