/// <summary>
/// A screen that wants the main player's change notices. GetType returns which notices it takes;
/// Actor.Notify calls Refresh on the first registered observer of the notice's type.
/// </summary>
public interface IObserver
{
	ObserverType GetType();
	void Refresh(IObservable obs, int refreshEvent);
}
