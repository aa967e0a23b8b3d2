// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt: an int kept XOR-masked in memory, converting to and from int. Not the plug-in's code; written from the game's calls.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
	{
		const int Key = 0x5A3C96E1;
		int hiddenValue;

		ObscuredInt(int value) { hiddenValue = value ^ Key; }

		int Value { get { return hiddenValue ^ Key; } }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.Value; }

		public bool Equals(ObscuredInt other) { return hiddenValue == other.hiddenValue; }
		public int CompareTo(ObscuredInt other) { return Value.CompareTo(other.Value); }
		public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
		public override int GetHashCode() { return Value.GetHashCode(); }
		public override string ToString() { return Value.ToString(); }
	}
}
