/*
 * Finds the program's open windows by type.
 */
using System.Windows;

namespace SybeNix.Utilities
{
    public static class MetodosWindow
    {
        /// <summary>
        /// The open window of type T most recently opened, or null. A window counts from its
        /// constructor on, so a view model built inside that constructor already finds it.
        /// </summary>
        public static T GetWindowInstance<T>() where T : Window =>
            Application.Current.Windows.OfType<T>().LastOrDefault();
    }
}
