/*
 * A delegate type that reports progress for an id and takes a boolean result callback.
 */
namespace GooglePlayGames
{
    using System;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
