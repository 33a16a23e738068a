namespace LanbeTro.Models
{
    /// <summary>
    /// The "crown" block of the obsolete plugin defaults file; nothing reads its members.
    /// </summary>
    public class CrownFeature
    {
    }
}
