using System;

/// <summary>
/// The network checker: is a usable network interface up, and does a URL answer.
/// </summary>
public interface INetworkChecker
{
    bool ProbeLoopbackInterfaces();

    bool IsUrlReachable(string url, out Exception error);
}
