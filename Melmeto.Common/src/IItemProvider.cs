namespace Melmeto.Common
{
	/// <summary>
	/// Items get you items
	/// </summary>
	/// <typeparam name="T">Item type</typeparam>
	public interface IItemProvider<out T>
	{
		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <returns></returns>
		T GetItem();
	}
}
