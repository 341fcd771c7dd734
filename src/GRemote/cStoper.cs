using System;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
 
namespace GRemote
{
	public delegate void delegateOnTimerCallback();

	/// <summary>
	/// Summary description for cStoper.
	/// </summary>
 
	public class cStoper
	{
		/// <summary>
		/// Forms timer, so ticks and OnTimeout run on the UI thread.
		/// </summary>
		private System.Windows.Forms.Timer timer;         // zmienna do obslugi zdarzenia Timera
		public event delegateOnTimerCallback OnTimeout; // obsluga zdarzenia przekroczenia czasu

		private int _TimeoutCount;
		private int _Timeout;

		public int CoutFromStart{get{return this._TimeoutCount;}
								set{this._TimeoutCount = value;}}
		public cStoper()
		{	
			if(timer == null)
			{
				timer = new System.Windows.Forms.Timer();
				timer.Tick += new EventHandler(this.OnTimer);
			}
			timer.Enabled = false;
		}

		/// <summary>
		/// Counts ticks of the given period; OnTimeout fires on the first tick where the count has
		/// reached Timeout, e.g. 100 ms and 10 gives about 1.1 s.
		/// </summary>
		public void Start(int period_in_milisecod, int Timeout)
		{
			timer.Enabled = false;
			timer.Interval = period_in_milisecod;
			this._Timeout = Timeout;
			this._TimeoutCount = 0;
			timer.Enabled = true;
		}

		public int Stop()
		{
			timer.Enabled = false;
			return this._TimeoutCount;
		}

		private void OnTimer(object sender, System.EventArgs e) 
		{
			// The timer stops before the handler runs, so a handler that calls Start again is not
			// cancelled.
			if (this._TimeoutCount >= this._Timeout)
			{
				timer.Enabled = false;

				if (this.OnTimeout!=null)
				{
					this.OnTimeout();
				}
			}

			this._TimeoutCount ++;
		}

	}
}
