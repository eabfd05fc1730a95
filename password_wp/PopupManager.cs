/*
 * Lets popup content close itself by climbing exactly three Grid parents to the enclosing
 * PopupCotainer and calling Close; with any other layout the call does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace password_wp
{
    public static class PopupManager
    {
        public static void CloseMeAsPopup(this FrameworkElement popupContent)
        {
            Grid g = popupContent.Parent as Grid;
            if (g != null)
            {
                Grid g1 = g.Parent as Grid;
                if (g1 != null)
                {
                    Grid g2 = g1.Parent as Grid;
                    if (g2 != null)
                    {
                        var popUp = g2.Parent as PopupCotainer;

                        if (popUp != null)
                        {
                            popUp.Close();
                        }
                    }
                }
            }
        }
    }
}
