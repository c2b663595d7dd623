public partial class ManifestDefDefines
{

}
