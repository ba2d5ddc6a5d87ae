/*
 * Registers the two view models and the form manager as singletons in the process-wide TinyIoC
 * container, only on the first call.
 */
using TinyIoC;

using Dradario.Bribera.PaypointIntegration.ViewModels;

namespace Dradario.Bribera.PaypointIntegration
{
    internal static class Bootstrapper
    {
        private static bool _hasBeenInitialized;

        public static void Bootstrap()
        {
            // Later calls return at once, so the singletons registered on the first call are never
            // replaced.
            if (_hasBeenInitialized) return;

            var container = TinyIoCContainer.Current;

            container.Register<ControlPanelViewModel>().AsSingleton();
            container.Register<TransactionViewModel>().AsSingleton();
            container.Register(typeof(IFormManager), typeof(FormManager)).AsSingleton();

            _hasBeenInitialized = true;
        }
    }
}
