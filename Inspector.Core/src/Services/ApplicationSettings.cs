/*
 * Holds the app's fixed runtime settings and is built once from the build type, device idiom and a
 * main-thread dispatcher. The build type picks a default server address, and an environment
 * variable can replace it. The idiom picks the database file name. BeginInvokeOnMainThread just
 * forwards to the delegate it was given, so the caller decides how main-thread work is queued.
 */
using System;
using Inspector.Core.Interfaces;

namespace Inspector.Core.Services
{
    public sealed class ApplicationSettings : IApplicationSettings
    {
        private readonly Action<Action> _beginInvokeOnMainThread;

        public ApplicationSettings(BuildType buildType, OSIdiom osIdiom, Action<Action> beginInvokeOnMainThread)
        {
        
            ApplicationIdiom = osIdiom;
            _beginInvokeOnMainThread = beginInvokeOnMainThread;
            // A build type with no case here leaves ServerUrl null unless the environment variable
            // below is set.
            switch (buildType)
            {
                case BuildType.Debug:
                    ServerUrl = "http://192.168.0.101:8088";
                    break;
                case BuildType.Test:
                    ServerUrl = "http://192.168.0.100:8088";
                    break;
                case BuildType.Release:
                    ServerUrl = "https://server.audit-host.example";
                    break;
            }
            // When INSPECTOR_SERVER_URL is set it wins over the build-type default, even for
            // Release.
            ServerUrl = Environment.GetEnvironmentVariable("INSPECTOR_SERVER_URL") ?? ServerUrl;

            // Phone gets a name with no extension; other idioms add ".db3". For example, Debug on
            // Phone gives "InspectorDB_Debug", and Debug elsewhere gives "InspectorDB_Debug.db3".
            DataBaseName = osIdiom == OSIdiom.Phone
                ? $"InspectorDB_{buildType}"
                : $"InspectorDB_{buildType}.db3";
        }

        public string ServerUrl { get; }

        public string DataBaseName { get; }
        public OSIdiom ApplicationIdiom { get; }
        public void BeginInvokeOnMainThread(Action action)
        {
            _beginInvokeOnMainThread(action);
        }
    }
}
