namespace ZalveTor.BrainVitality
{
	/// <summary>
	/// A lifestyle item of the global data, filled by DataManager.GetGlobalData.
	/// </summary>
	public class LifestyleOption
	{
		public int id;
		public int optionType;
		public string datasetName;
	}
}
