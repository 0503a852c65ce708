/*
 * Drives the top bar: switches between two nodes, animates the air gauge and shows two amounts in
 * a money label. setAir maps an air level from 0 to 5 to a fixed gauge fill and toggles the
 * low-air warning. AirBarToValue then tweens the fill with iTween over one second, calling
 * AirBarUpdate at each step and AirBarComplete at the end. OnGUI draws an invisible button that
 * swaps the nodes and applies a random air level.
 */
using UnityEngine;
using System.Collections;

public class SwitchTopbar : MonoBehaviour
{
		public GameObject node1;
		
		public GameObject node2;
		
		public GameObject money;
		
		public GameObject JaugeAir;
		
		public GameObject FeedbackAir;
		
		public GameObject FeedbackAirWarning;
		
		private Texture toto;
		
		private float recordedGold;        
		
		private int AirLevel;
		
		private float recordedXfps = 11386;
		
		void Start()
		{	
			node1.SetActive(true);
			node2.SetActive(false);
			// Empty texture used as the content of the transparent button drawn in OnGUI.
			toto = new Texture();
			
			// The alpha tween stays off until an air change starts the gauge animation, and
			// AirBarComplete turns it off again.
			FeedbackAir.GetComponent<TweenAlpha>().enabled = false;
			setAir(4);
		}

		//-------------------------------------------------------------------------/ 
		
		void invert()
		{
			node1.SetActive(!node1.activeSelf);
			node2.SetActive(!node2.activeSelf);
		}

		//-------------------------------------------------------------------------/ 
		
		void setAir(int value)
		{/* value of interger from 0 ouside ---> 5 full Air*/
			
			DB_Debug.AddLog("setAir " + value);
			AirLevel = value;
				
			// Levels 0 to 2 show the warning and 3 and above hide it; a value outside 0 to 5 still
			// sets the warning but matches no case, so the gauge does not move.
			if(value <= 2)
				FeedbackAirWarning.SetActive(true);

			if(value > 2)
				FeedbackAirWarning.SetActive(false);
			
			switch(AirLevel)
            {
				
				 case 0:
					  AirBarToValue(0.295f);						
					break;

				 case 1:
					  AirBarToValue(0.390f);	
					break;
				
				 case 2: 
					  AirBarToValue(0.447f);
					break;
				
				 case 3: 
					  AirBarToValue(0.504f);
					break; 

				 case 4:
					  AirBarToValue(0.566f);
					break; 

				 case 5: 
					  AirBarToValue(0.661f);
					break;}

		}
	
		//-------------------------------------------------------------------------/ 
		
		void AirBarToValue(float value)
			{
				FeedbackAir.GetComponent<TweenAlpha>().enabled = true;
				
				DB_Debug.AddLog("value "+value);
			
				Hashtable args = new Hashtable();
				
				// The tween starts from the current fill, so a new call continues from wherever
				// the gauge is, even mid-animation.
				args.Add("from", this.JaugeAir.GetComponent<UISprite>().fillAmount);
				args.Add("to", value);
				args.Add("time", 1f);
				args.Add("easetype", "easeOutCubic");
				
				//client variable giving feedback of the progression
				args.Add("onupdate", "AirBarUpdate");
				
				//starts counting the timer when the slider has fully moved.
				args.Add("oncomplete", "AirBarComplete");
				// The completion message goes to this object; the update message goes to the
				// tweened object, which is also this one.
				args.Add("oncompletetarget", this.gameObject);
				
				iTween.ValueTo(this.gameObject, args);
			}	
		
		void AirBarUpdate(float value)
		{
				JaugeAir.GetComponent<UISprite>().fillAmount = value;	
		}
		
		void AirBarComplete()
		{
				FeedbackAir.GetComponent<TweenAlpha>().enabled = false;
		}
	
		//-------------------------------------------------------------------------/ 
		
		/// <summary>
		/// Sets the second displayed amount and refreshes the money label
		/// </summary>
		/// <param name="amount">New value to display</param>
        void setXfps(float amount)
        {
            recordedXfps = amount;
            DisplayMoney();
        }

        void setGold(float amount)
        {
            recordedGold = amount;
            DisplayMoney();
        }
        void DisplayMoney()
        {
			// Two lines with NGUI colour tags: the gold amount first, then the amount set by
			// setXfps.
			if(money != null)
				money.GetComponent<UILabel>().text = "[f49f04]" + recordedGold + " <gold>\n" + "[ffffff]" + recordedXfps + " <gold>";
        }

        void OnGUI()
        {
            // OnGUI can run several times per frame, so both amounts grow by one on each call and
            // the label is rewritten each time.
            recordedXfps++;
            recordedGold++;
            DisplayMoney();
            GUI.backgroundColor = Color.clear;
            // The button covers the left half of the screen width and the top 15% of its height,
            // with a clear background.
            if (GUI.Button(new Rect(0, 0, (Screen.width / 2), Screen.height * 0.15f), toto))
            {
                invert();
                var i = -1;
                // The integer overload of Random.Range excludes its maximum, so the level is
                // between 0 and 4.
                i=Random.Range(0, 5); // from 0 to 4
                setAir(i);
                DB_Debug.AddLog("i "+ i);
            }
        }
}
