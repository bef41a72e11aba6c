namespace Toolkit.Updater.Data
{
	/// <summary>
	/// 更新の設定。
	/// </summary>
	public class UpdateConfig
	{
	}

	/// <summary>
	/// 更新の記録。
	/// </summary>
	public class UpdateRecord
	{
	}
}
