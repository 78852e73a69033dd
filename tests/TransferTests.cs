/*
 * Runs HWWWDownLoader against an HttpListener on a loopback port and against an unreachable
 * address. Progress, completion and errors are collected through the IDownLoading callbacks this
 * class implements. A file is also round-tripped through LZMAHelper.Compress and DeCompress while
 * CodeProgress reports are recorded. Each test instance has its own progress list and finished
 * event, which the callbacks fill and the test waits on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class DownloadTests : IDownLoading
{
    private readonly List<float> progress = new List<float>();
    /// <summary>
    /// Both completion and error set this, so one wait covers both outcomes, and error stays null
    /// on success.
    /// </summary>
    private readonly ManualResetEventSlim finished = new ManualResetEventSlim();
    private string error;
    private float total;

    public void OnProgressChange(float done, float total) { progress.Add(done); this.total = total; }
    public void OnDownLoadComplete() { finished.Set(); }
    public void OnError(string error) { this.error = error; finished.Set(); }

    private static string Folder()
    {
        // The folder is only named, not created, so the loader is left to create it.
        string dir = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N")) + "/";
        return dir;
    }

    [Fact]
    public void AFileComesFromALocalServerWithProgress()
    {
        // 300000 bytes give a body large enough for several progress reports.
        byte[] body = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
        // Binding to port 0 lets the system pick a free port, which is then released and handed to
        // HttpListener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the server is stopped, which ends the serving task.
                try { context = server.GetContext(); } catch (HttpListenerException) { return; }
                // Setting the content length gives the loader a known total to report progress
                // against.
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });

        string folder = Folder();
        HWWWDownLoader loader = new HWWWDownLoader("http://127.0.0.1:" + port + "/pack.bin", folder, "pack.bin");
        loader.SetOnDownLoadListener(this);
        loader.DownLoad();
        Assert.True(finished.Wait(10000));
        server.Stop();

        Assert.Null(error);
        Assert.Equal(body, File.ReadAllBytes(folder + "/pack.bin"));
        // The file ends up under its final name, and no downloading.temp stays in the folder.
        Assert.False(File.Exists(folder + "downloading.temp"));
        Assert.True(progress.Count > 1);
        // The last progress report equals the total, to three decimal places.
        Assert.Equal(total, progress.Last(), 3);
    }

    [Fact]
    public void ABadAddressIsReportedAsAnError()
    {
        // The connection to port 1 is expected to fail, so OnError gets a message starting with
        // the URL.
        HWWWDownLoader loader = new HWWWDownLoader("http://127.0.0.1:1/pack.bin", Folder(), "pack.bin");
        loader.SetOnDownLoadListener(this);
        loader.DownLoad();
        Assert.True(finished.Wait(10000));
        Assert.StartsWith("http://127.0.0.1:1/pack.bin", error);
    }
}

public class LzmaTests
{
    [Fact]
    public void AFileIsCompressedAndRestoredWithProgressAndEnd()
    {
        string dir = Path.Combine(Path.GetTempPath(), "lzma-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The data is mostly a repeating seven-letter cycle with short stretches of other bytes,
        // which the test expects to shrink below a quarter of its size.
        byte[] data = Enumerable.Range(0, 200000).Select(i => (byte)(i % 251 < 200 ? 'a' + i % 7 : i % 13)).ToArray();
        File.WriteAllBytes(dir + "/in.bin", data);
        List<long[]> packing = new List<long[]>(), unpacking = new List<long[]>();
        int ends = 0;

        LZMAHelper.Compress(dir + "/in.bin", dir + "/in.lzma", new CodeProgress((total, done) => packing.Add(new[] { total, done })), () => ends++);
        // Both calls have finished by the time they return, since the output is read right after
        // with no wait, and each runs its end action once.
        LZMAHelper.DeCompress(dir + "/in.lzma", dir + "/out.bin", new CodeProgress((total, done) => unpacking.Add(new[] { total, done })), () => ends++);

        Assert.Equal(data, File.ReadAllBytes(dir + "/out.bin"));
        Assert.True(new FileInfo(dir + "/in.lzma").Length < data.Length / 4);
        Assert.Equal(2, ends);
        // CodeProgress receives total then done, and the last report has both equal to the file
        // length.
        Assert.Equal(new long[] { data.Length, data.Length }, packing.Last());
        Assert.Equal(new long[] { data.Length, data.Length }, unpacking.Last());
        Assert.True(packing.Count > 1);
    }
}
