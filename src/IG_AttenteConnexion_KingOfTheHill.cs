// The welcome screen of a King of the Hill match, shown until the match is joined (GM_KingOfTheHill).
public class IG_AttenteConnexion_KingOfTheHill : IG_Base
{
}
