namespace Shared.Infra
{
    /// <summary>
    /// The parts of a meter object's format string (I n, F n(d), S n). Parsers only ever set IsValid to false.
    /// </summary>
    public class FormatInfo
    {
        public int Length { get; set; }
        public int FixedPointOffset { get; set; }
        public bool IsVariableLength { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
