/*
 * Analytics hooks that tag the current user and record exceptions the controllers catch.
 */
using System;

namespace Inspector.Core.Interfaces
{
    public interface IAnalyticService
    {
        void SetUserId(string userId);
        void LogNotFatalException(Exception exception);
    }
}
