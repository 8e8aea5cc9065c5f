namespace ScenarioHelper
{
	public class FactoryTechInfo
	{
	}

	public class MiscTechInfo
	{
	}

	public class MilestoneTechInfo
	{
	}

	// A unit, the factory that builds it and the age it comes in.
	public class UnitTechInfo
	{
		public string	Name;
		public string	Factory;
		public int		Age;
	}
}
