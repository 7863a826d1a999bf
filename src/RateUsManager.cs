/*
 * Runs a rating prompt. CheckIfPromptRateDialogue counts level ends in PlayerPrefs and opens the
 * main and rate panels once that count passes NumberOfLevelPlayedToShowRateUs, unless a rating is
 * already recorded. Star buttons pick a rating by their names. OK sends 1 to 3 stars to an in-app
 * review panel and 4 or 5 to the store page, and both paths mark the user as rated. It also opens
 * a support mail draft and fixed external pages, and keeps one instance across scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RateUsManager : MonoBehaviour {

	public static RateUsManager instance;
    public int NumberOfLevelPlayedToShowRateUs;

	public string iOSGameLink;
	public string AndroidGameLink;
    public List<Button> buttonsOutletList;

	public Sprite goldStar;
	public Sprite grayStar;

	public GameObject thanksPanel;
    public GameObject under3ThanksPanel;
    public GameObject reviewPanel;
	public GameObject ratePanel;
	public GameObject mainPanel;
	public  Text pleaseRateText;


	private int chosenNumberOfStars = 0;
    public Text SendButton;
    public Text ReviewTextButton;
    public Text labelToUpdate;

	public bool clearPlayerPrefs=false;


    //edit this part
    public string SUPPORT_EMAIL = "support@studio.example";
    public string APP_NAME = "YOUR_APP_NAME";
   

    private void Awake(){
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else if (instance != this) {
			Destroy (this.gameObject);
		}
	}

    void Start()
    {
        // Wipes every PlayerPrefs key at launch, including the rated flag, the level counter and
        // Level itself.
        if(clearPlayerPrefs)
            PlayerPrefs.DeleteAll();
    }

    void Update()
    {
        // Each frame the button reads OK while the review text is empty and Send otherwise.
        if(ReviewTextButton.text=="")
        {
            SendButton.text = "OK";
        }
        else
        {
            SendButton.text = "Send";
        }
    }

    public void StarClicked(){
		EventSystem current = EventSystem.current;

		if (current == null) {
			return;
		}

		GameObject selectedButton = current.currentSelectedGameObject;
		if (selectedButton == null) {
			return;
		}
		// The clicked object's name picks the rating, so the star buttons must be named 1 to 5;
		// any other name does nothing.
		string buttonName = selectedButton.name;

		switch(buttonName){
		case "1":
			showNumberofStars (1);
            setStars(1);
			break;

		case "2":
			showNumberofStars (2);
            setStars(2);
            break;
		case "3":
			showNumberofStars (3);
            setStars(3);
            break;
		case "4":
			showNumberofStars (4);
            setStars(4);
            break;
		case "5":
			showNumberofStars (5);
            setStars(5);
            break;

		}


	}


    void setStars(int star)
    {
        PlayerPrefs.SetInt("NumberOfStarsGiven",star);
    }
    private bool hasUserAlreadyRated(){
		if (PlayerPrefs.GetInt ("userAlreadyRated", 0) != 0)
        {
            return true;
        }
        return false;
	}

    private void setItRated(){
		PlayerPrefs.SetInt ("userAlreadyRated", 1);
	}

	private void showNumberofStars(int numberOfStarsToShow){
		chosenNumberOfStars = numberOfStarsToShow;

		// Turns the count into a last index: for 3 stars, buttons 0 to 2 turn gold and the rest
		// gray, so the list must be in star order.
		numberOfStarsToShow--;
		for (int i = 0; i < buttonsOutletList.Count; i++) {
			if (i <= numberOfStarsToShow) {
                buttonsOutletList[i].transform.GetComponent<Image>().sprite = goldStar;
			} else {
                buttonsOutletList[i].transform.GetComponent<Image>().sprite = grayStar;
			}
		}

	}

	public void OKRateNowButtonClicked(){
		// The choice lives only in memory and starts at 0, so OK without a star click asks for
		// one.
		if (chosenNumberOfStars == 0) {
			pleaseRateText.text = "Please select number of stars";
			return;
		} 
		if(chosenNumberOfStars>0 && chosenNumberOfStars<4){
			Under3StarClick ();
			return;
		}
		Over3StarClick ();
	}
    public void hidePanels()
    {
        mainPanel.SetActive(false);
        ratePanel.SetActive(false);
        reviewPanel.SetActive(false);
        thanksPanel.SetActive(false);
    }

    public void OkButtonOnReview()
    {
        reviewPanel.SetActive(false);
        under3ThanksPanel.SetActive(true);
    }
    public void Under3StarClick(){
		Debug.Log ("UNDER 3 STARS CLICKED");
		ratePanel.SetActive (false);
		reviewPanel.SetActive (true);
		setItRated();
	}

	public void Over3StarClick(){
        Debug.Log("OVER 3 STARS CLICKED");

        // Only an iPhone player gets the iOS link; every other platform, the editor included,
        // opens the Android one.
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? iOSGameLink : AndroidGameLink);

		ratePanel.SetActive (false);
        // Invoke finds waitForThanks by name after one second, so renaming it silently stops the
        // thanks panel.
        Invoke("waitForThanks", 1);

		setItRated ();
	}

    public void waitForThanks()
    {
        thanksPanel.SetActive(true);
        int revivePopup = PlayerPrefs.GetInt("Revive", 0);

        // Each store rating adds 30 to the saved value, e.g. 0 becomes 30.
        revivePopup = revivePopup + 30;

        PlayerPrefs.SetInt("Revive", revivePopup);
    }

   


    void PromptPopup(){
		mainPanel.SetActive (true);
		ratePanel.SetActive (true);
	}

	public void CheckIfPromptRateDialogue(){
		if (hasUserAlreadyRated ()) {
			hidePanels ();
			return;
		}
	
        // The count is saved only while it stays at or below the threshold, e.g. with 3 the fourth
        // call shows the popup and every later call does too until the user rates.
        int currentLevelPlayed= PlayerPrefs.GetInt ("NumberOfLevelPlayedToShowRateUs",0);
		currentLevelPlayed++;

		if (currentLevelPlayed > NumberOfLevelPlayedToShowRateUs) {
			PromptPopup ();
			return;
		} else {
			hidePanels();
		}
		PlayerPrefs.SetInt ("NumberOfLevelPlayedToShowRateUs",currentLevelPlayed);
		PlayerPrefs.Save ();
	}
    

    public void ContactUs() {

        hidePanels();

        string platform = "Android";
        string email = SUPPORT_EMAIL;
        string subject = EscapeURL(APP_NAME + " - " + platform + " Support " + Application.version);
        string body = EscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public string EscapeURL(string url)
    {
      

        // The escaper writes spaces as + and a literal + as %2B, so this replace turns only spaces
        // into %20 for mailto fields.
        return WWW.EscapeURL(url).Replace("+", "%20");
     
    }

    public void RateAppInStore()
        {
        Debug.Log("Rate App In Store");

       Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? iOSGameLink : AndroidGameLink);

        }

    public void MoreGamesUrl()
    {
        Debug.Log("Check out More Games");
        Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
    }
    public void instagramUrl()
    {
        Debug.Log("Check out Instagram");
        Application.OpenURL("https://www.instagram.com/examplestudio");
    }

    public void facebookUrl()
    {
        Debug.Log("Check out Facebook");
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }

}
