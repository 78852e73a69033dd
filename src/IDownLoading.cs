/// <summary>
/// Hears how an HWWWDownLoader download goes; sizes are in megabytes. It is called on the
/// download's own thread.
/// </summary>
public interface IDownLoading
{
    void OnProgressChange(float done, float total);
    void OnDownLoadComplete();
    void OnError(string error);
}
