// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredString: a string kept in memory (plainly here).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public sealed class ObscuredString
    {
        readonly string value;

        ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString o) { return o == null ? null : o.value; }
    }
}
