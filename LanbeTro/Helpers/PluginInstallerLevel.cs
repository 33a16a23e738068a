/*
 * Three plugin installer levels; with no explicit values they are 0, 1 and 2 in the order shown.
 */
namespace LanbeTro.Helpers
{
    public enum PluginInstallerLevel
    {
        NONE,
        NON_ADMIN,
        ADMIN
    }
}
