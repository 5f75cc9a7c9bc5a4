using System.Collections.Generic;

public static class ArtifactTypeExplain
{
    static Dictionary<ArtifactType, string> TypeTranslations = new Dictionary<ArtifactType, string>()
    {
        { ArtifactType.Common, "عتیقه معمولی" },
        { ArtifactType.AvailableRare, "عتیقه کمیاب" },
        { ArtifactType.PurchesedRare, "عتیقه کمیاب" },
        { ArtifactType.Epic, " عتیقه نایاب" }
    };

    /// <summary>
    /// Throws KeyNotFoundException for a type missing from the table.
    /// </summary>
    public static string TypeDescription(this ArtifactType self)
    {
        return TypeTranslations[self];
    }

}
