/*
 * Controls a Windows service through ServiceController: it reports the service's state and starts,
 * stops or restarts it, raising events around each step. Each start or stop builds a fresh
 * controller and first raises Starting or Stopping. It then waits up to five seconds for the
 * target state. On success it raises Started or Stopped and returns true; on any exception it
 * raises Failed and returns false. No state is shared between calls apart from the subscribed
 * event handlers.
 */
namespace Dradario.Isupos.PayworksLib {
    using System;
    using System.ServiceProcess;
    using System.Threading;
    using log4net;
    using System.Reflection;

    public class MposServerManager {
        private readonly string SERVICE_NAME = "PayServer";

        /// <summary>
        /// Maps the controller's status one to one onto ServerStatus. Any exception while reading
        /// it, such as the service not existing, is reported as NotInstalled rather than thrown.
        /// </summary>
        public ServerStatus ServiceStatus {
            get {
                try {
                    ServiceController sc = new ServiceController(SERVICE_NAME);
                    switch (sc.Status) {
                        case ServiceControllerStatus.ContinuePending:
                            return ServerStatus.ContinuePending;

                        case ServiceControllerStatus.Paused:
                            return ServerStatus.Paused;

                        case ServiceControllerStatus.PausePending:
                            return ServerStatus.PausePending;

                        case ServiceControllerStatus.Running:
                            return ServerStatus.Running;

                        case ServiceControllerStatus.StartPending:
                            return ServerStatus.StartPending;

                        case ServiceControllerStatus.Stopped:
                            return ServerStatus.Stopped;

                        case ServiceControllerStatus.StopPending:
                            return ServerStatus.StopPending;

                        // Unknown covers any status value outside the seven listed cases.
                        default:
                            return ServerStatus.Unknown;
                    }
                }
                catch {
                    return ServerStatus.NotInstalled;
                }
            }
        }

        /// <summary>
        /// The start runs only after StopService confirms the service is stopped. If the stop
        /// fails, Failed has already been raised and nothing restarts. Because this method returns
        /// void, the outcome of the start is discarded too.
        /// </summary>
        public void RestartService() {
            if (this.StopService()) {
                Thread.Sleep(200);
                this.StartService();
            }
        }

        public bool StartService() {
            log.Debug("Trying to start Payworks Mpos service.");
            if (Starting != null) {
                Starting(this, new EventArgs());
            }
            TimeSpan timeout = TimeSpan.FromSeconds(5);
            ServiceController serviceController = new ServiceController(SERVICE_NAME);
            try {
                serviceController.Start();
                // If the service does not reach Running within five seconds, WaitForStatus throws
                // the TimeoutException caught below. A Start call that fails throws into the
                // general catch.
                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
                if (Started != null) {
                    Started(this, new EventArgs());
                }
                return true;
            } catch (System.ServiceProcess.TimeoutException ex) {
                log.Error("Timeout while starting service", ex);
                if (Failed != null) {
                    Failed(this, new EventArgs());
                }
                return false;
            } catch (Exception ex) {
                log.Debug("Error starting service", ex);
                if (Failed != null) {
                    Failed(this, new EventArgs());
                }
                return false;
            }
        }

        public bool StopService() {
            log.Debug("Trying to start Stop Mpos service.");
            if (Stopping != null) {
                Stopping(this, new EventArgs());
            }
            TimeSpan timeout = TimeSpan.FromSeconds(5);
            ServiceController serviceController = new ServiceController(SERVICE_NAME);
            try {
                // Stop is issued only when the service is neither stopped nor already stopping. If
                // the service is already stopped, the wait returns at once and reports success,
                // and a stop that is already pending is simply awaited.
                if (serviceController.Status != ServiceControllerStatus.Stopped && serviceController.Status != ServiceControllerStatus.StopPending) {
                    serviceController.Stop();
                }
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                if (Stopped != null) {
                    Stopped(this, new EventArgs());
                }
                return true;
            } catch (System.ServiceProcess.TimeoutException ex) {
                log.Error("Timeout while stopping service", ex);
                if (Failed != null) {
                    Failed(this, new EventArgs());
                }
                return false;
            } catch (Exception ex) {
                log.Debug("Error stopping service", ex);
                if (Failed != null) {
                    Failed(this, new EventArgs());
                }
                return false;
            }
        }

        public event EventHandler<EventArgs> Stopping;
        public event EventHandler<EventArgs> Stopped;
        public event EventHandler<EventArgs> Starting;
        public event EventHandler<EventArgs> Started;
        public event EventHandler<EventArgs> Failed;
        /// <summary>
        /// The logger is keyed by the declaring type, MposServerManager.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
