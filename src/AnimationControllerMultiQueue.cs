/*
 * Animates four groups of anchored UI elements on or off screen by sliding their vertical anchor
 * offset and fading their alpha through iTween. Each public method sets the direction flag sens,
 * then visits the background, form, quick-challenge and title groups in that order. For each group
 * it reads a reference Y from the group's second element and scans the children of its first
 * element whose names begin with "Anch". For each such child it calls ProxyTweenPLAY2 with that
 * group's timing, easing and start and end values. ProxyTweenPLAY2 builds a follower object to
 * receive the iTween callbacks, records the child's original alpha the first time it sees the
 * child, and shifts y ranges by the child's distance from the reference.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// The four public methods differ only in the sens value and in the y start and end values passed
/// per group; timings and easings are shared between the two out methods and between the two in
/// methods.
/// </summary>
public class AnimationControllerMultiQueue : MonoBehaviour
{
    /// <summary>
    /// Each group array is read as a pair: element 0 is the parent whose "Anch" children are
    /// tweened, and element 1 carries the UIAnchor whose relativeOffset.y is the group's reference.
    /// Every array therefore needs at least two elements, and element 1 needs a UIAnchor.
    /// </summary>
    public GameObject[] Group_QUICKCHALLENGE;
    public GameObject[] Group_TITLE;
    public GameObject[] Group_FORM;
    public GameObject[] Group_BACKGROUND;

    /// <summary>
    /// Points at the group being processed; each method reassigns it before every loop, so its
    /// value between calls is the title group.
    /// </summary>
    GameObject[] SELECT_GROUP;
    /// <summary>
    /// Reference anchor Y of the current group, handed to ProxyTweenPLAY2 as _YRef and used there
    /// only for y tweens.
    /// </summary>
    float MasterObjectRefY;

    /// <summary>
    /// Direction flag read by ProxyTweenPLAY2: 1 for the in methods, -1 for the out methods; only
    /// the value 1 changes behaviour.
    /// </summary>
    int sens;

    /// <summary>
    /// Nothing is prepared here; every public method reads the group arrays at the moment it is
    /// called.
    /// </summary>
    void Start()
    {
    }

    //on top
    public void outToUp()
    {
        // With sens at -1, alpha tweens keep the passed range, so elements fade from 100 to 0
        // regardless of their recorded initial alpha.
        sens = -1;

            SELECT_GROUP = Group_BACKGROUND;

            // Read once before the loop, so the reference stays fixed even if the tweened children
            // include the element it comes from.
            MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y; 

            for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
            {
                // Name filter on a four-character prefix; every child of element 0 needs a name of
                // at least four characters, since Substring throws on shorter ones.
                if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
                {
                    // A fresh table is needed per call because ProxyTweenPLAY2 adds "from", "to"
                    // and callback keys, and Hashtable.Add throws on a key that already exists.
                    Hashtable param = new Hashtable();
                    param.Add("time", 0.7f);
                    param.Add("delay", 0f);
                    param.Add("easetype", "easeOutCirc");

                    // The background group only fades; none of its children are moved.
                    ProxyTweenPLAY2(param, 100, 0, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
                }
            }

            SELECT_GROUP = Group_FORM;

            MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y; 

            for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
            {
                if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
                {
                    Hashtable param = new Hashtable();
                    param.Add("time", 2.0f);
                    param.Add("delay", 0f);
                    param.Add("easetype", "easeOutQuart");

                    // Slides the form up from -0.55 to -1.00 before correction; a child sitting
                    // 0.10 away from the reference runs from -0.65 to -1.10 instead.
                    ProxyTweenPLAY2(param, -0.55f, -1.00f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");

                
                    // A second table for the fade, since the first one already holds "from" and
                    // "to" after the previous call.
                    Hashtable param2 = new Hashtable();
                    param2.Add("time", 0.7f);
                    param2.Add("delay", 0f);
                    param2.Add("easetype", "easeOutCirc");

                    ProxyTweenPLAY2(param2, 100, 0, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
                }
            }

            SELECT_GROUP = Group_QUICKCHALLENGE;

            MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y;

            for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
            {
                if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
                {
                    Hashtable param = new Hashtable();
                    param.Add("time", 2.0f);
                    param.Add("delay", 0f);
                    param.Add("easetype", "easeOutQuart");

                    // The quick-challenge group travels further than the form, from -0.65 to
                    // -1.15, and fades slightly slower, in 0.9 seconds.
                    ProxyTweenPLAY2(param, -0.65f, -1.15f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");

                    Hashtable param2 = new Hashtable();
                    param2.Add("time", 0.9f);
                    param2.Add("delay", 0f);
                    param2.Add("easetype", "easeOutCirc");

                    ProxyTweenPLAY2(param2, 100, 0, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
                }
            }


            SELECT_GROUP = Group_TITLE;

            MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y;

            for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
            {
                if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
                {
                    Hashtable param = new Hashtable();
                    param.Add("time", 1.8f);
                    param.Add("delay", 0.1f);
                    param.Add("easetype", "easeOutCirc");

                    // The title starts 0.1 seconds late and moves from -0.19 to -1.30, the longest
                    // upward travel of the four groups.
                    ProxyTweenPLAY2(param, -0.19f, -1.30f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");



                    Hashtable param2 = new Hashtable();
                    param2.Add("time", 0.7f);
                    param2.Add("delay", 0f);
                    param2.Add("easetype", "easeOutCirc");

                    ProxyTweenPLAY2(param2, 100, 0, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");               
                }
            }      
     
   
   }
    //on bottom
    public void outToDown()
    {
        // Same sequence as outToUp; only the y end values differ, sending each group downward
        // instead of upward.
        sens = -1;

        SELECT_GROUP = Group_BACKGROUND;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y; 

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 0.7f);
                param.Add("delay", 0f);
                param.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param, 100, 0, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }

        SELECT_GROUP = Group_FORM;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y; 

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 2.0f);
                param.Add("delay", 0f);
                param.Add("easetype", "easeOutQuart");

                // The form ends at 0.00, above its start of -0.55, while outToUp ends it at -1.00.
                ProxyTweenPLAY2(param, -0.55f, 0.00f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");


                Hashtable param2 = new Hashtable();
                param2.Add("time", 0.7f);
                param2.Add("delay", 0f);
                param2.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param2, 100, 0, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }

        SELECT_GROUP = Group_QUICKCHALLENGE;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y;

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 2.0f);
                param.Add("delay", 0f);
                param.Add("easetype", "easeOutQuart");

                // Quick-challenge moves from -0.65 to 0.15, the mirror of its upward exit.
                ProxyTweenPLAY2(param, -0.65f, 0.15f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");

                Hashtable param2 = new Hashtable();
                param2.Add("time", 0.9f);
                param2.Add("delay", 0f);
                param2.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param2, 100, 0, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }


        SELECT_GROUP = Group_TITLE;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y;

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 1.8f);
                param.Add("delay", 0.1f);
                param.Add("easetype", "easeOutCirc");

                // Title moves from -0.19 to 0.3 with the same 0.1 second delay as the upward exit.
                ProxyTweenPLAY2(param, -0.19f, 0.3f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");



                Hashtable param2 = new Hashtable();
                param2.Add("time", 0.7f);
                param2.Add("delay", 0f);
                param2.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param2, 100, 0, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }                
    
    }

    public void inFromUp()
    {
        // With sens at 1, each alpha tween's end value is replaced by the child's recorded initial
        // alpha times 100, and the child is set to the start alpha at once.
        sens = 1;

        SELECT_GROUP = Group_BACKGROUND;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y; 

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 0.7f);
                param.Add("delay", 0f);
                param.Add("easetype", "easeOutCirc");

                // The 100 passed here is overwritten inside ProxyTweenPLAY2 whenever the child's
                // first child has a sprite, label or texture.
                ProxyTweenPLAY2(param, 0, 100, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }

        SELECT_GROUP = Group_FORM;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y;  

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 2.0f);
                param.Add("delay", 0f);
                param.Add("easetype", "easeOutQuart");

                // Brings the form down from -1.00 to its resting -0.55, the reverse of outToUp,
                // with a longer 2.6 second fade.
                ProxyTweenPLAY2(param, -1.00f, -0.55f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");


                Hashtable param2 = new Hashtable();
                param2.Add("time", 2.6f);
                param2.Add("delay", 0f);
                param2.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param2, 0, 100, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }

        SELECT_GROUP = Group_QUICKCHALLENGE;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y; 

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                // Quick-challenge enters last of the moving groups, after a 0.3 second delay, with
                // an elastic ease that overshoots before settling.
                Hashtable param = new Hashtable();
                param.Add("time", 2.9f);
                param.Add("delay", 0.3f);
                param.Add("easetype", "easeOutElastic");

                // Starts just under -0.2 and settles at -0.65, the same resting value the out
                // methods start from.
                ProxyTweenPLAY2(param, -0.19999999f, -0.65f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");

                Hashtable param2 = new Hashtable();
                param2.Add("time", 1.9f);
                param2.Add("delay", 0.4f);
                param2.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param2, 0, 100, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }


        SELECT_GROUP = Group_TITLE;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y;

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 1.8f);
                param.Add("delay", 0.1f);
                param.Add("easetype", "easeOutCirc");

                // Title comes down from -0.9 to its resting -0.19, fading in over 1.5 seconds
                // after 0.3 seconds.
                ProxyTweenPLAY2(param, -0.9f, -0.19f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");



                Hashtable param2 = new Hashtable();
                param2.Add("time", 1.5f);
                param2.Add("delay", 0.3f);
                param2.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param2, 0, 100, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }                
      
    }

    /// <summary>
    /// Identical to inFromUp except the y start values, which lie above each group's resting value
    /// so elements rise into place.
    /// </summary>
    public void inFromDown()
    {
        sens = 1;

        SELECT_GROUP = Group_BACKGROUND;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y; 

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 0.7f);
                param.Add("delay", 0f);
                param.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param, 0, 100, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }

        SELECT_GROUP = Group_FORM;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y;  

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 2.0f);
                param.Add("delay", 0f);
                param.Add("easetype", "easeOutQuart");

                // The form rises from 0 to -0.55, mirroring the end of outToDown.
                ProxyTweenPLAY2(param, 0f, -0.55f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");


                Hashtable param2 = new Hashtable();
                param2.Add("time", 2.6f);
                param2.Add("delay", 0f);
                param2.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param2, 0, 100, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }

        SELECT_GROUP = Group_QUICKCHALLENGE;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y;

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 2.9f);
                param.Add("delay", 0.3f);
                param.Add("easetype", "easeOutElastic");

                // Quick-challenge starts at -0.8, a shorter travel than the out tween's 0.15,
                // before elastic settling at -0.65.
                ProxyTweenPLAY2(param, -0.8f, -0.65f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");

                Hashtable param2 = new Hashtable();
                param2.Add("time", 1.9f);
                param2.Add("delay", 0.4f);
                param2.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param2, 0, 100, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }


        SELECT_GROUP = Group_TITLE;

        MasterObjectRefY = SELECT_GROUP[1].GetComponent<UIAnchor>().relativeOffset.y;

        for (int i = 0; i < SELECT_GROUP[0].transform.childCount; i++)
        {
            if (SELECT_GROUP[0].transform.GetChild(i).gameObject.name.Substring(0, 4) == "Anch")
            {
                Hashtable param = new Hashtable();
                param.Add("time", 1.8f);
                param.Add("delay", 0.1f);
                param.Add("easetype", "easeOutCirc");

                // Title travels only from -0.1 to -0.19, a small nudge compared with the other
                // groups.
                ProxyTweenPLAY2(param, -0.1f, -0.19f, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "y");



                Hashtable param2 = new Hashtable();
                param2.Add("time", 1.5f);
                param2.Add("delay", 0.3f);
                param2.Add("easetype", "easeOutCirc");

                ProxyTweenPLAY2(param2, 0, 100, SELECT_GROUP[0].transform.GetChild(i).gameObject, MasterObjectRefY, "alpha");
            }
        }      
    }

    /// <summary>
    /// Starts one iTween value tween for _ref. _href carries timing and easing, and _from and _to
    /// are the value range. _YRef is the group reference Y, and TweenType selects "y" for the
    /// anchor offset or "alpha" for the fade on a 0 to 100 scale.
    /// </summary>
    void ProxyTweenPLAY2(Hashtable _href, float _from, float _to, GameObject _ref, float _YRef, string TweenType = "y")
    {
        // A new follower object is created on every call under this object, so each call of a
        // public method adds one or two objects per "Anch" child.
        GameObject P_ref = new GameObject();
        P_ref.name = "_follower_" + _ref.name;
        P_ref.transform.parent = this.gameObject.transform;

                // The follower is brand new, so this check always adds the component; the check
                // only matters if the creation step changes.
                if (P_ref.GetComponent<hackonupdateparams>() == null)
                   P_ref.AddComponent(typeof(hackonupdateparams));

                //proxy
                P_ref.GetComponent<hackonupdateparams>().redirectTarget = _ref;

                // Tells the follower which child it drives and which property the received values
                // apply to.
                P_ref.GetComponent<hackonupdateparams>().TweenType = TweenType;

                  // Initial alpha is recorded only the first time a child is seen, so later fades
                  // in restore the original alpha even after an out method has faded it.
                  if (_ref.GetComponent<hackRecInitValues>() == null)
                  {
                          _ref.AddComponent(typeof(hackRecInitValues));


                  

                         // Reads from the child's first child, which must exist since GetChild(0)
                         // throws otherwise. If several of the three components are present, the
                         // texture wins, then the label, because each later check overwrites the
                         // value.
                         if (_ref.transform.GetChild(0).GetComponent<UISprite>() != null)
                         {
                             _ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UISprite>().alpha;
                         }
                         if (_ref.transform.GetChild(0).GetComponent<UILabel>() != null)
                         {
                             _ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UILabel>().alpha;
                         }
                         if (_ref.transform.GetChild(0).GetComponent<UITexture>() != null)
                         {
                             _ref.GetComponent<hackRecInitValues>().InitialAlpha = _ref.transform.GetChild(0).GetComponent<UITexture>().alpha;
                         }
                  }

                  P_ref.GetComponent<hackonupdateparams>().TweenType = TweenType;

                      // Alpha tweens use no correction, so their from and to go to iTween
                      // unchanged apart from the sens adjustment.
                      float correction = 0;

                      if (TweenType == "alpha")
                      {
                          // Only the in methods reach this block; out methods keep the passed
                          // range.
                          if (sens == 1)
                          {

                              if (_ref.transform.GetChild(0).GetComponent<UISprite>() != null)
                              {
                                  // Converts the stored 0 to 1 alpha to the tween's 0 to 100
                                  // scale, for example an initial alpha of 0.8 gives a target of
                                  // 80.
                                  _to = _ref.GetComponent<hackRecInitValues>().InitialAlpha * 100;

                                  // Sets the visible alpha to _from straight away, which is 0 in
                                  // every in method, so the element is hidden during any delay
                                  // before the tween starts.
                                  _ref.transform.GetChild(0).GetComponent<UISprite>().alpha = _from;
                              }
                              if (_ref.transform.GetChild(0).GetComponent<UILabel>() != null)
                              {
                                  _to = _ref.GetComponent<hackRecInitValues>().InitialAlpha * 100;

                                  _ref.transform.GetChild(0).GetComponent<UILabel>().alpha = _from;
                              }
                              if (_ref.transform.GetChild(0).GetComponent<UITexture>() != null)
                              {
                                  _to = _ref.GetComponent<hackRecInitValues>().InitialAlpha * 100;

                                  _ref.transform.GetChild(0).GetComponent<UITexture>().alpha = _from;
                              }
                          }

                          correction = 0;

                      }
                      else
                      {
                          // Distance of this child's anchor from the group reference, always
                          // positive. For example, a reference of -0.55 and a child at -0.45 or at
                          // -0.65 both give 0.10. The child needs a UIAnchor here.
                          correction = Mathf.Abs(_ref.GetComponent<UIAnchor>().relativeOffset.y - _YRef);
                          // Snaps the child to its corrected start before the tween begins, so
                          // there is no jump when a delayed tween kicks in.
                          _ref.GetComponent<UIAnchor>().relativeOffset.y = _from - correction;
                      }
                          // Both ends are shifted by the same correction, so the distance
                          // travelled equals _to minus _from for every child.
                          _href.Add("from", _from - correction);
                          _href.Add("to", _to - correction);

                          // iTween looks up these method names on the follower and passes it each
                          // interpolated value, then signals the end.
                          _href.Add("onupdate", "_onupdate");
                          _href.Add("oncomplete", "_oncomplete");

                          _href.Add("oncompletetarget", P_ref);
                          _href.Add("onupdatetarget", P_ref);

                          // The tween runs on the follower, not on _ref, so the follower's
                          // component is what turns the values into anchor or alpha changes on the
                          // child.
                          iTween.ValueTo(P_ref, _href); 

    }
}
