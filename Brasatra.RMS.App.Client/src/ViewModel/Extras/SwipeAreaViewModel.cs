namespace Brasatra.RMS.App.Client.ViewModel.Extras
{
    /// <summary>Controls whether the swipe-right-to-open-drawer gesture is enabled.</summary>
    public class SwipeAreaViewModel
    {
        /// <summary>
        /// Defaults to false, so swiping is enabled until DisableSwipe is called.
        /// </summary>
        private bool _disableSwipe;

        /// <summary>True when swipe gesture is currently disabled.</summary>
        public bool SwipeAreaDisabled => _disableSwipe;

        /// <summary>Disables the swipe gesture on the drawer area.</summary>
        public void DisableSwipe()
        {
            _disableSwipe = true;
        }

        /// <summary>Re-enables the swipe gesture on the drawer area.</summary>
        public void EnableSwipe()
        {
            _disableSwipe = false;
        }
    }
}
