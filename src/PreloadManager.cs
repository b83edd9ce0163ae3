/*
 * Shows a loading screen for the level named in the static NextLevelName, then loads that level
 * asynchronously. Start fills the labels and turns on one themed backdrop chosen from the name,
 * then starts the LoadLevel coroutine. LoadLevel keeps this object alive through the scene change,
 * and meanwhile Update slides the car marker by the load progress. Once loading finishes, the
 * object destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;

public class PreloadManager : MonoBehaviour
{
    /// <summary>
    /// Multiplier from load progress to the car's local x: a progress of 0.5 places the car at 300.
    /// </summary>
    private const int _handredPercent = 600;

    /// <summary>
    /// Expected as a pack number and a level number joined by an underscore, and read when Start
    /// runs. The default "1_01" shows pack 1, level 1.
    /// </summary>
    public static string NextLevelName = "1_01";

    public UILabel labelLevel;
    public UILabel labelPack;

    public GameObject Pack1;
    public GameObject Pack2;
    public GameObject Pack3;
    public GameObject Pack4;
    public GameObject Racing;
    public GameObject Default;

    public Transform car;

    /// <summary>
    /// Stays null until LoadLevel starts the load, which is why Update checks it before reading
    /// progress.
    /// </summary>
    AsyncOperation async;
    
    void Localize()
    { //nothing
    }

    void Start()
    {
        Localize();
        ShowLabel();

        StartCoroutine("LoadLevel");
    }

    void ShowLabel()
    {
        // "1_01" splits into "1" and "01", so pack becomes 1 and lvl becomes 1, since the leading
        // zero parses away.
        string[] nameParts = NextLevelName.Split('_');
        int pack = 0;
        bool parsed = Int32.TryParse(nameParts[0], out pack);
        int lvl = 0;
        // When the first part is not a number, both pack and lvl stay 0 and the level label keeps
        // its old text.
        if (parsed)
        {
            lvl = Int32.Parse(nameParts[1]);
            labelLevel.text = Managers.Language.GetTextValue("Levels.level") + " " + lvl.ToString();
        }

        // A race level takes priority over the pack theme, so only the racing backdrop is shown
        // even when the pack number is valid.
        if (Managers.Progress.isRace(lvl))
        {
            Racing.SetActive(true);
            labelPack.text = Managers.Language.GetTextValue("Levels.Racing");
        }
        else switch (pack)
        {
            case 1:
                Pack1.SetActive(true);
                labelPack.text = Managers.Language.GetTextValue("Levels.Office");
                break;
            case 2:
                Pack2.SetActive(true);
                labelPack.text = Managers.Language.GetTextValue("Levels.Cafeteria");
                break;
            case 3:
                Pack3.SetActive(true);
                labelPack.text = Managers.Language.GetTextValue("Levels.Park");
                break;
            case 4:
                Pack4.SetActive(true);
                labelPack.text = Managers.Language.GetTextValue("Levels.Supermarket");
                break;
            // Any pack outside 1 to 4 gets the neutral backdrop and hides both labels, including a
            // level label already filled above.
            default:
                Default.SetActive(true);
                labelPack.gameObject.SetActive(false);
                labelLevel.gameObject.SetActive(false);
                break;
        }
    }

    IEnumerator LoadLevel()
    {
        // Without this the loader would be destroyed along with the old scene, and the coroutine
        // and the car movement would stop before isDone.
        DontDestroyOnLoad(this);
        
        async = Application.LoadLevelAsync(NextLevelName);
        while (!async.isDone)
        {
            yield return null;
        }

        // Removes the loader from the new scene once the load has completed.
        Destroy(gameObject);
    }

    void Update()
    {
        if ((async != null) && (car != null))
        {
            car.localPosition = new Vector3(async.progress * _handredPercent, 0, 0);
        }
    }
}
