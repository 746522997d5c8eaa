/*
 * Lists the recorded files whose paths are stored, separated by ";", in the "savedFiles"
 * preference, with one row per path under this object. refreshPanel rebuilds every row from the
 * preference, and each row's buttons play, share, rename or delete its file. A rename click stores
 * the row in currentPan and opens renameDialog, whose confirmation OnOk then moves the file and
 * updates the preference and that row. Start must run before refreshPanel, since it sets the
 * static instance the rebuild works on.
 */
using UnityEngine;
using UnityEngine.UI;


public class SavedFilePlayScript : MonoBehaviour
{

    public GameObject filePrefab;
    public GameObject renameDialog;
    /// <summary>
    /// Set in Start; the static refreshPanel reaches the prefab, the dialog and the row container
    /// through it.
    /// </summary>
    private static SavedFilePlayScript instance;
    /// <summary>
    /// Row last chosen for renaming; OnOk reads it, so it is only set once a rename button has been
    /// pressed.
    /// </summary>
    private GameObject currentPan;

    void Start ()
    {
        instance = this;
        refreshPanel();
    }

    void Update () 
    {
    }

    void back()
    {
    }

    void OnOk()
    {
        // Only the file name after the last "/" changes; the preference and the panel follow once
        // the file has moved.
        string newName = renameDialog.transform.GetChild(0).GetChild(1).GetComponent<InputField>().text;
        string newId = currentPan.name.Substring(0, currentPan.name.LastIndexOf("/") + 1) + newName;
        try
        {
            System.IO.File.Move(currentPan.name, newId);
            // The entry is matched together with its ";" separators, so no other path changes.
            string ids = (";" + PlayerPrefs.GetString("savedFiles")).Replace(";" + currentPan.name + ";", ";" + newId + ";");
            PlayerPrefs.SetString("savedFiles", ids.Substring(1));
            currentPan.transform.GetChild(1).GetComponent<Text>().text = newName;
            currentPan.name = newId;
        }
        catch (System.IO.IOException e)
        {
            Debug.Log(e);
        }
    }

    public static void refreshPanel()
    {
        // Child 0 is kept and every later child is removed; Destroy takes effect at the end of the
        // frame.
        for (int i = 1; i < instance.gameObject.transform.childCount; i++)
        {
            Destroy(instance.gameObject.transform.GetChild(i).gameObject);
        }

        string ids = PlayerPrefs.GetString("savedFiles");
        string[] idArray = ids.Split(new[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
        RectTransform pan = instance.gameObject.GetComponent<RectTransform> ();
        // The container grows by 200 per row beyond the first, so three files give a lower offset
        // of -400.
        pan.offsetMin = new Vector2 (0, -200 * idArray.Length + 200);
        pan.offsetMax = new Vector2 (0, 0);

        for (int i = 0; i < idArray.Length; i++)
        {
            GameObject newPan = Instantiate(instance.filePrefab);
            newPan.SetActive(true);
            newPan.transform.SetParent(instance.gameObject.transform);
            RectTransform rect = newPan.GetComponent<RectTransform>();
            rect.offsetMin = new Vector2 (0, -100);
            rect.offsetMax = new Vector2 (0, 0);
            // Rows are 200 apart starting at -100, so row 2 sits at -500.
            rect.anchoredPosition3D = new Vector3 (0, -100 - i * 200, 0);
            newPan.transform.GetChild(1).GetComponent<Text>().text = idArray[i].Substring(idArray[i].LastIndexOf("/")+1);
            // The row's name holds the full path, and the handlers below read it at click time, so
            // a rename in OnOk is picked up without a rebuild.
            newPan.name = idArray[i];

            newPan.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundScript.PlayRecord(newPan.name);
            });

            newPan.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                string id = newPan.name;
                Debug.Log("InvokeShareFile");
                // Asks the current Android activity's InvokeShareFile method to share the file at
                // this path.
                using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                    using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
                        obj_Activity.Call ("InvokeShareFile", new object[] { id });
                    }
                }
            });

            newPan.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
            {
                instance.currentPan = newPan;
                instance.renameDialog.SetActive(true);
                instance.renameDialog.transform.GetChild(0).GetChild(1).GetComponent<InputField>().text = newPan.transform.GetChild(1).GetComponent<Text>().text;
            });

            newPan.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
            {
                string id = newPan.name;
                Debug.Log(id);
                System.IO.File.Delete(id);
                string ids = PlayerPrefs.GetString("savedFiles");
                ids = ids.Replace(id + ";", string.Empty);
                PlayerPrefs.SetString("savedFiles", ids);
                refreshPanel();
            });
        }
    }
}
