/// <summary>
/// The source of change notices (the main player's Actor).
/// </summary>
public interface IObservable
{
	void Register(IObserver obj);
	void Unregister(IObserver obj);
	void Notify(int refreshEvent, ObserverType type);
}
