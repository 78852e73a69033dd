/*
 * Downloads one URL on a background thread into a temporary file inside saveUrl, then moves that
 * file over saveUrl/saveFile. Progress, completion and errors are reported through the optional
 * IDownLoading listener, which is called on the worker thread. Any exception is caught and passed
 * to OnError with the URL put before its message.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Net;
using System.Threading;
using System.IO;
public class HWWWDownLoader
{
	private Action<double, double> onProgressChange;
	private string url = string.Empty;
	private string saveUrl = string.Empty;
	private string saveFile = string.Empty;
	private HttpWebRequest request;
	public HWWWDownLoader(string url, string saveUrl, string saveFile)
	{
		this.url = url;
		this.saveUrl = saveUrl;
		this.saveFile = saveFile;
	}

	IDownLoading mDownLoading = null;
	public void SetOnDownLoadListener(IDownLoading iDownLoading)
	{
		mDownLoading = iDownLoading;
	}

	/// <summary>
	/// Returns at once; all work and every callback happen on the new thread.
	/// </summary>
	public void DownLoad()
	{
		Thread thread = new Thread(new ThreadStart(StartLoading));
		thread.Start();
	}
	void StartLoading()
	{
		try
		{
			if (!Directory.Exists(saveUrl))
			{
				Directory.CreateDirectory(saveUrl);
			}
			string tem_saveUrl = saveUrl + "/downloading.temp";
			Debug.Log("保存路径为：" + tem_saveUrl);
			if (File.Exists(tem_saveUrl))
			{
				File.Delete(tem_saveUrl);
			}
			// The first response is used only for ContentLength, and the data is read from a
			// second GetResponse call.
			request = (HttpWebRequest)WebRequest.Create(url);
			// The timeout is in milliseconds, so the request fails after 5 seconds.
			request.Timeout = 5000;
			long totalLength = request.GetResponse().ContentLength;
			// The streams and the response are closed even when the transfer throws.
			using FileStream fs = new FileStream(tem_saveUrl, FileMode.Create);
			long totalDownloadedByte = 0;
			if (totalDownloadedByte > 0)
			{
				request.AddRange((int)totalDownloadedByte);
			}
			using WebResponse response = request.GetResponse();
			using Stream ns = response.GetResponseStream();
			int bufferSize = 1024 * 8;
			byte[] buffer = new byte[bufferSize];
			int i = ns.Read(buffer, 0, bufferSize);
			while (i > 0)
			{
				if (i < bufferSize)
				{
					fs.Write(buffer, 0, i);
				}
				else
				{
					fs.Write(buffer, 0, bufferSize);
				}
				i = ns.Read(buffer, 0, bufferSize);
				//这个是下载进度条监听
				double readyDownload = (fs.Length) * 1.0 / (1024 * 1024);
				double totalDownload = totalLength * 1.0 / (1024 * 1024);

				if (mDownLoading != null)
				{
					mDownLoading.OnProgressChange((float)readyDownload, (float)totalDownload);
				}
			}
			ns.Close();
			response.Close();
			fs.Close();
			//最后下载完成之后先删除本地的，然后将已经下好的资源从Download拷贝到这上面来
			if (File.Exists(saveUrl+"/"+saveFile))
			{
				File.Delete(saveUrl + "/" + saveFile);
			}
			FileInfo file = new FileInfo(tem_saveUrl);
			file.MoveTo(saveUrl + "/" + saveFile);
			File.Delete(tem_saveUrl);
			//彻底下载完毕之后返回数据
			if (mDownLoading != null)
			{
				mDownLoading.OnDownLoadComplete();
			}
		}
		catch(Exception ex)
		{
			if (mDownLoading != null)
			{
				mDownLoading.OnError(url+ex.Message);
			}
		}
	}
}
