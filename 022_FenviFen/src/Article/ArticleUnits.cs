namespace FenviFen.Article
{
    // Units of a central article (weight, volume, comparison price). The central article entry
    // and the article cache carry them, as names or as numbers; no code names a value.

    public enum WeightUnit
    {
    }

    public enum VolumeUnit
    {
    }

    public enum ComparsionPriceUnit
    {
    }
}
