// The welcome screen of a Team Deathmatch match, shown until the match is joined (GM_TeamDeathmatch).
public class IG_AttenteConnexion_TeamDeathmatch : IG_Base
{
}
