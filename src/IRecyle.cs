/// <summary>
/// A component of a pooled object that is reset when the pool hands the object out again and
/// shut down when it goes back.
/// </summary>
public interface IRecyle
{
	void Restart();
	void Shutdown();
}
