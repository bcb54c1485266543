// Stand-in for the anti-cheat plug-in's obscured types: they hold the plain value; no obfuscation.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		readonly int value;
		ObscuredInt(int value) { this.value = value; }
		public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
		public static implicit operator int(ObscuredInt value) => value.value;
		public override string ToString() => value.ToString();
	}

	public struct ObscuredDouble
	{
		readonly double value;
		ObscuredDouble(double value) { this.value = value; }
		public static implicit operator ObscuredDouble(double value) => new ObscuredDouble(value);
		public static implicit operator double(ObscuredDouble value) => value.value;
		public override string ToString() => value.ToString();
	}
}
