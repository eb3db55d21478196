/*
 * Lets only one instance run for each name and user. A named mutex decides which process came
 * first. The first process publishes a remoting service on an IPC channel named like the mutex. A
 * later process connects to that service and passes its command-line arguments, which are
 * delivered on the first instance's UI thread. InitializeAsFirstInstance must run before Cleanup,
 * because both use the static fields it sets.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows;

namespace AntivirusProject
{
    /// <summary>
    /// Keeps one running instance; a later one hands its command line to it.
    /// </summary>
    public static class SingleInstance<T> where T : Application, ISingleInstanceApp
    {
        private const string ServiceName = "SingleInstanceService";

        private static Mutex singleInstanceMutex;
        private static IpcChannel channel;

        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            // The user name is appended so that each user gets their own mutex and channel name.
            string channelName = uniqueName + Environment.UserName;
            bool firstInstance;
            singleInstanceMutex = new Mutex(true, channelName, out firstInstance);
            // Only the first instance listens on the named channel. A later one opens an unnamed
            // client channel just to make the call.
            channel = firstInstance ? new IpcChannel(channelName) : new IpcChannel();
            ChannelServices.RegisterChannel(channel, true);
            if (firstInstance)
                RemotingServices.Marshal(new RemoteService(), ServiceName);
            else
                ((RemoteService)RemotingServices.Connect(typeof(RemoteService), "ipc://" + channelName + "/" + ServiceName))
                    .Signal(Environment.GetCommandLineArgs());
            return firstInstance;
        }

        public static void Cleanup()
        {
            singleInstanceMutex.Close();
            ChannelServices.UnregisterChannel(channel);
        }

        private class RemoteService : MarshalByRefObject
        {
            /// <summary>
            /// Hands the other instance's command line to the application on its thread.
            /// </summary>
            public void Signal(string[] args)
            {
                // Remoting calls arrive on a worker thread, so the handler is queued to the
                // application's Dispatcher before the arguments reach the T application.
                Application.Current.Dispatcher.BeginInvoke((Action)(() => ((T)Application.Current).SignalExternalCommandLineArgs(args)));
            }

            // The service lives as long as the application.
            public override object InitializeLifetimeService()
            {
                // A null lifetime service gives the published object an unlimited lease, so it is
                // not disconnected while the application runs.
                return null;
            }
        }
    }
}
