namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Reports the bytes received so far and the whole length (-1 when the server gave none).
    /// </summary>
    public delegate void DownloadProgressHandler(long bytesSoFar, long totalBytes, object userData);
}
