/*
 * Data context of the first-use guide. Closing it, by the close button or at the end of the
 * guide's animation, first raises DisplayHelpImage so the main window can start its help
 * animation.
 */
using System;

namespace WellaRex.ViewModel
{
    public class NoviceGuideViewModel : NormalClosableViewModel
    {
        public event Action DisplayHelpImage;

        protected override void Close()
        {
            DisplayHelpImage?.Invoke();
            base.Close();
        }
    }
}
