// Stand-in for the ArabicSupport plug-in: GUIQuabetix only imports its namespace, so it holds nothing.
namespace ArabicSupport
{
	internal static class Namespace { }
}
