namespace EVRINO.Units_Core
{
    /// <summary>
    /// Text to value conversions that give null where the text does not parse.
    /// </summary>
    public static class EVRINO_Convert
    {
        public static int? ToInt_Nullable(this string? Value)
            => int.TryParse(Value, out var result) ? result : null;

        public static bool? ToBool_Nullable(this string? Value)
            => bool.TryParse(Value, out var result) ? result : null;

        public static DateTime? ToDateTime_Nullable(this string? Value)
            => DateTime.TryParse(Value, out var result) ? result : null;
    }
}
