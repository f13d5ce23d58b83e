namespace BELLATIA.Interact.Business.DesignPatterns
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A subject that observers attach to; Notify calls Update on each of them.
	/// </summary>
	[ComVisible(false)]
	public interface IObservable
	{
		int ObserverCount { get; }

		void Attach(IObserver observer);

		void Detach(IObserver observer);

		void Notify();
	}

	/// <summary>
	/// Receives the subject's notifications.
	/// </summary>
	[ComVisible(false)]
	public interface IObserver
	{
		void Update(object observable, EventArgs eventArgs);
	}

	/// <summary>
	/// Raised by TransactionService on a state change and on its heartbeat.
	/// </summary>
	[ComVisible(false)]
	public delegate void StateChangeEventHandler(object sender, EventArgs eventArgs);
}
