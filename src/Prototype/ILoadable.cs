namespace Prototype
{
	/// <summary>
	/// Work that SceneLoader waits for; progress runs from 0 to 1.
	/// </summary>
	public interface ILoadable
	{
		string identifier { get; }
		bool isDone { get; }
		float progress { get; }
	}
}
