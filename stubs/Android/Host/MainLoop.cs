// Stand-in for the Android main thread (Looper): one loop with a SynchronizationContext. Device.BeginInvokeOnMainThread,
// Handler.Post, timers and await continuations run on it; the Launcher pumps it between commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Host
{
	public static class MainLoop
	{
		sealed class Timer { public DateTime Due; public TimeSpan Interval; public Func<bool> Tick; }

		static readonly Queue<Action> items = new Queue<Action>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly object gate = new object();
		static Thread thread;
		static int httpInFlight;
		static IDisposable httpWatch;

		public static readonly SynchronizationContext Context = new LoopContext();

		/// <summary>Runs after every item (the host uses it to show pages as they change).</summary>
		public static event Action AfterItem;

		/// <summary>Errors thrown by items (on a phone: a crash); printed by the screen.</summary>
		public static event Action<Exception> Error;

		/// <summary>How long the loop must stay quiet before it counts as idle (the app's short UI delays are up to 750 ms).</summary>
		public static TimeSpan Quiet = TimeSpan.FromMilliseconds(800);

		/// <summary>Longest wait for the app to settle after a command.</summary>
		public static TimeSpan MaxSettle = TimeSpan.FromSeconds(30);

		public static bool IsMainThread => thread == Thread.CurrentThread;

		public static void Post(Action action)
		{
			lock (gate) { items.Enqueue(action); Monitor.PulseAll(gate); }
		}

		public static void StartTimer(TimeSpan interval, Func<bool> tick)
		{
			lock (gate) { timers.Add(new Timer { Due = DateTime.UtcNow + interval, Interval = interval, Tick = tick }); Monitor.PulseAll(gate); }
		}

		/// <summary>A new process: drops queued items, timers and animations.</summary>
		public static void Reset()
		{
			lock (gate) { items.Clear(); timers.Clear(); }
			Ticker.Running = false;
		}

		/// <summary>Runs items until the app is idle: nothing queued, no timer due, no HTTP request open, quiet for <see cref="Quiet"/>.</summary>
		public static void RunUntilIdle()
		{
			WatchHttp();
			var end = DateTime.UtcNow + MaxSettle;
			var quietSince = DateTime.UtcNow;
			while (DateTime.UtcNow < end)
			{
				if (RunOne(TimeSpan.FromMilliseconds(20)))
					quietSince = DateTime.UtcNow;
				else if (Volatile.Read(ref httpInFlight) > 0 || Ticker.Running)
					quietSince = DateTime.UtcNow;
				else if (DateTime.UtcNow - quietSince >= Quiet)
					return;
			}
		}

		/// <summary>Runs the loop for a span of real time (timers fire), then until idle.</summary>
		public static void RunFor(TimeSpan span)
		{
			var end = DateTime.UtcNow + span;
			while (DateTime.UtcNow < end)
				RunOne(end - DateTime.UtcNow);
			RunUntilIdle();
		}

		/// <summary>Runs one queued item or due timer, waiting up to <paramref name="wait"/> for one.</summary>
		static bool RunOne(TimeSpan wait)
		{
			thread = Thread.CurrentThread;
			Action action = null;
			lock (gate)
			{
				var end = DateTime.UtcNow + wait;
				while (true)
				{
					var now = DateTime.UtcNow;
					if (items.Count > 0) { action = items.Dequeue(); break; }
					var timer = timers.Find(t => t.Due <= now);
					if (timer != null)
					{
						timers.Remove(timer);
						action = () => { if (timer.Tick()) StartTimer(timer.Interval, timer.Tick); };
						break;
					}
					if (now >= end) return false;
					var next = end;
					foreach (var t in timers)
						if (t.Due < next) next = t.Due;
					Monitor.Wait(gate, next - now);
				}
			}
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(Context);
			try { action(); AfterItem?.Invoke(); }
			catch (Exception e) { Error?.Invoke(e); }
			finally { SynchronizationContext.SetSynchronizationContext(previous); }
			return true;
		}

		/// <summary>Counts open HTTP requests (HttpClient's diagnostics), so that "idle" waits for answers on their way.</summary>
		static void WatchHttp()
		{
			if (httpWatch != null) return;
			httpWatch = DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
					{
						if (e.Key.EndsWith(".Start")) Interlocked.Increment(ref httpInFlight);
						else if (e.Key.EndsWith(".Stop")) { Interlocked.Decrement(ref httpInFlight); Post(() => { }); }
					}), (name, a, b) => name.StartsWith("System.Net.Http.HttpRequestOut"));
			}));
		}

		sealed class Observer<T> : IObserver<T>
		{
			readonly Action<T> next;
			public Observer(Action<T> next) { this.next = next; }
			public void OnNext(T value) => next(value);
			public void OnError(Exception error) { }
			public void OnCompleted() { }
		}

		sealed class LoopContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));

			public override void Send(SendOrPostCallback d, object state)
			{
				if (IsMainThread) { d(state); return; }
				using (var done = new ManualResetEventSlim())
				{
					MainLoop.Post(() => { try { d(state); } finally { done.Set(); } });
					done.Wait();
				}
			}

			public override SynchronizationContext CreateCopy() => this;
		}

		/// <summary>Xamarin.Forms animation ticker, ticking on the loop every 16 ms while animations run.</summary>
		public sealed class Ticker : Xamarin.Forms.Internals.Ticker
		{
			public static bool Running;
			readonly Stopwatch watch = new Stopwatch();

			protected override void EnableTimer()
			{
				Running = true;
				watch.Restart();
				StartTimer(TimeSpan.FromMilliseconds(16), () =>
				{
					if (Running) { var step = watch.ElapsedMilliseconds; watch.Restart(); SendSignals((int)step); }
					return Running;
				});
			}

			protected override void DisableTimer() => Running = false;
		}
	}
}
