// The welcome screen of a Deathmatch match, shown until the match is joined (GM_Deathmatch).
public class IG_AttenteConnexion_Deathmatch : IG_Base
{
}
