using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Core.Utils;

namespace App.Net
{
	//==================================================================================
	// HTTP 작업 큐 (테이블, 랭킹 파일 받기).
	// 요청은 HttpClient 로 (form 이 있으면 POST, 없으면 GET) 백그라운드에서 하고,
	// 콜백은 엔진 루프에서 Next() 가 부른다 (SceneLoader 가 매 프레임 부른다).
	// 콜백: (sender = JobItem, error = 실패 이유 또는 null, body = 받은 본문 또는 실패면 null).
	//==================================================================================
	public class TransQueue
	{
		/// <summary>
		/// A single client is shared by every TransQueue.
		/// </summary>
		protected static readonly HttpClient http = new HttpClient();

		// 아직 시작하지 않은 작업.
		protected List<JobItem> jobs = new List<JobItem>();
		// 끝난 작업 (백그라운드가 넣고 Next 가 꺼낸다).
		protected ConcurrentQueue<JobItem> finished = new ConcurrentQueue<JobItem>();

		public void AddJob(string url, OnRecv onRecv, float delay = 0f)
		{
			// The delay is in seconds. For example, 1.5 starts the job 1,500 ms later.
			Add(new JobItem { url = url, onRecv = onRecv, startTime = ApiTrans.Now + (long)(delay * 1000) });
		}

		public void AddJob(string url, UnityEngine.WWWForm form, OnRecv onRecv, object tag)
		{
			Add(new JobItem { url = url, form = form, onRecv = onRecv, Tag = tag, startTime = ApiTrans.Now });
		}

		/// <summary>
		/// 엔진 루프에서: 때가 된 작업을 시작하고, 끝난 작업의 콜백을 부른다.
		/// </summary>
		public void Next()
		{
			long now = ApiTrans.Now;
			lock (jobs)
			{
				// i advances only when a job is left in place, because RemoveAt shifts the next
				// job into slot i.
				for (int i = 0; i < jobs.Count; )
				{
					if (jobs[i].startTime > now)
					{
						i++;
						continue;
					}
					JobItem job = jobs[i];
					jobs.RemoveAt(i);
					// Started jobs run in parallel, so their callbacks can come back in a
					// different order than they were added.
					Task.Run(() => Fetch(job));
				}
			}

			JobItem done;
			while (finished.TryDequeue(out done))
			{
				try
				{
					if (done.onRecv != null)
					{
						done.onRecv(done, done.error, done.body);
					}
				}
				catch (Exception ex)
				{
					AppLogger.OnException(ex);
				}
			}
		}

		protected void Add(JobItem job)
		{
			lock (jobs)
			{
				jobs.Add(job);
			}
		}

		protected async Task Fetch(JobItem job)
		{
			try
			{
				HttpResponseMessage res;
				if (job.form != null)
				{
					ByteArrayContent content = new ByteArrayContent(job.form.data);
					foreach (KeyValuePair<string, string> h in job.form.headers)
					{
						content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					res = await http.PostAsync(job.url, content);
				}
				else
				{
					res = await http.GetAsync(job.url);
				}
				if (res.IsSuccessStatusCode)
				{
					// On success error stays null, and on failure body stays null.
					job.body = await res.Content.ReadAsStringAsync();
				}
				else
				{
					job.error = string.Format("{0} {1}", (int)res.StatusCode, res.ReasonPhrase);
				}
			}
			catch (Exception ex)
			{
				job.error = ex.Message;
			}
			if (job.error != null)
			{
				AppLogger.Warn("TransQueue. {0}: {1}", job.url, job.error);
			}
			// Always queued, so onRecv runs exactly once per job, whether it succeeds or fails.
			finished.Enqueue(job);
		}
	}
}
