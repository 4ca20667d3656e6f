/*
 * Platform settings for the server URL, database name and device idiom, plus posting work to the
 * main thread.
 */
using System;

namespace Inspector.Core.Interfaces
{
    public interface IApplicationSettings
    {
        String ServerUrl { get; }
        string DataBaseName { get; }
        OSIdiom ApplicationIdiom { get; }

        void BeginInvokeOnMainThread(Action action);
    }
}
