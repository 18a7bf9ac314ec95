/*
 * Codenames listed alphabetically after Unknown, which is zero and so is the default value;
 * multi-word names join their words with underscores.
 */
namespace QUAVOVEL.Models
{
    public enum AppCodename
	{
        Unknown,
        Atlanta,
        Boston,
        Chicago,
        Dallas,
        El_Paso,
        Fort_Worth,
        Glendale,
        Houston,
        Indianapolis,
        Jackson,
        Kansas_City,
        Memphis,
        New_York_City,
        Oklahoma_City,
        Philadelphia,
        Queensbury,
        Raleigh,
        San_Antonio,
        Tucson,
        Uxbridge,
        Virginia_Beach,
        Washington_DC,
        Xenia,
        Yankton,
        Zachary
	}
}
