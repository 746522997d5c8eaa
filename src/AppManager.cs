/*
 * Runs the screen flow and audio recording: it picks one of eight instrument views by play mode,
 * guitar type and handedness, slides the chord library, new-chord and saved-file panels in and
 * out, and writes the audio output to WAV files. Button scripts report presses by name to
 * OnButtonDown and OnRestore, which mostly set flags that Update turns into 50-unit-per-frame
 * slides or a fade. Update runs at most one slide per frame in a fixed order, and fades views only
 * when no panel is moving. Recording reserves a blank header, appends samples from the audio
 * thread under fileLock, then fills in the header when stopped.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class AppManager : MonoBehaviour
{

	//保存单例
	private static AppManager instance;

	/// <summary>
	/// Replaced by AudioSettings.outputSampleRate in StartWriting, so the header carries the rate
	/// read when the file was opened.
	/// </summary>
	private int outputRate = 44100;					//录音的采样频率
	/// <summary>
	/// Full path of the current recording; stopRecording appends it to the savedFiles preference.
	/// </summary>
	private String fileName = String.Empty;//录音文件名
	/// <summary>
	/// Size of a canonical PCM WAV header: StartWriting reserves this many zero bytes and
	/// WriteHeader overwrites them, so the data size is the file length minus 44.
	/// </summary>
	private int headerSize = 44;//默认文件头44字节
	/// <summary>
	/// Awake replaces these from PlayerPrefs: vibration off, right hand on and pro off when no
	/// preference is stored.
	/// </summary>
	public static bool isVibrate = true;
	public static bool isRighthand = true;
	public static bool isProVersion = false;
	/// <summary>
	/// Slide distance for the panels: hidden library panels rest ScreenSize.x away, and the
	/// saved-file panel rests ScreenSize.y away.
	/// </summary>
	public static Vector2 ScreenSize = new Vector2 (0, 0);

	public GameObject menu_solo;
	public GameObject menu_chord;
	public GameObject setting;
	public GameObject transScene;
	public GameObject chord_library;
	public GameObject chord_newlibrary;
	public GameObject saved_files;
	public GameObject solo_accoustic;
	public GameObject solo_electronic;
	public GameObject chord_accoustic;
	public GameObject chord_electronic;
	public GameObject solo_accoustic_left;
	public GameObject solo_electronic_left;
	public GameObject chord_accoustic_left;
	public GameObject chord_electronic_left;
		
	public GameObject go_pro;
	public GameObject go_info;

	/// <summary>
	/// Compared with "solo", and any other value means chord mode; it also builds the menu name
	/// "menu_" + playMode.
	/// </summary>
	public string playMode;
	/// <summary>
	/// Only "electronic" selects the electric views; any other value selects acoustic.
	/// </summary>
	public string guitarType;
	private bool isRecording;


	/// <summary>
	/// Each show/hide pair drives one panel's slide in Update. Awake sets the hide flags, so panels
	/// start by sliding off screen, and the menu buttons ignore a show request while that panel's
	/// hide slide is still running.
	/// </summary>
	private bool showLibrary;
	private bool hideLibrary;
	private bool showNewLibrary;
	private bool hideNewLibrary;
	private bool showSavedFile;
	private bool hideSavedFile;

	/// <summary>
	/// Set when the play button opens an interstitial for a non-pro user; onCloseAds consumes it
	/// and opens the saved-file panel.
	/// </summary>
	public bool needOpenSavedFilesWhenCloseAds;

	private int bufferSize;
	private int numBuffers;
	private System.IO.FileStream fileStream;
	private object fileLock = new object();//OnAudioFilterRead runs on the audio thread

	/// <summary>
	/// Update adds frame time to bannerDelay and requests the banner once, after two seconds.
	/// </summary>
	private bool bannerShown;
	private float bannerDelay;

	/// <summary>
	/// Fade state: timeReplace is the fade length in seconds and timeTemp counts down from it.
	/// After the views are swapped, 1000 is subtracted from timeTemp to mark the swap as done.
	/// </summary>
	private bool isReplaced;
	private float timeReplace;
	private float timeTemp;

	/// <summary>
	/// The instrument view on screen. Full-screen panels hide it when they finish opening, and
	/// their close handlers reactivate it.
	/// </summary>
	private GameObject currentView;

	/// <summary>
	/// Counts guitar-type switches; the rate dialog is requested on the second switch only.
	/// </summary>
	private int modechangeCount;

	/// <summary>
	/// Returns null until Awake has run; a later Awake replaces the instance.
	/// </summary>
	public static AppManager getInstance () {
		return instance;
	}

	void Awake() {

		instance = this;//初始化单例

		//读取是否购买过pro版
		isProVersion = PlayerPrefs.GetInt("ProVersion",0)==1?true:false;

		isVibrate = PlayerPrefs.GetInt("vibration",0)==1;
		isRighthand = PlayerPrefs.GetInt("righthand",1)==1;

		// Child 1 of the settings object holds the handedness toggle at index 0 and the vibration
		// toggle at index 1; their state is set from the loaded preferences.
		setting.transform.GetChild(1).GetChild(0).GetComponent<MyButtonScript>().isActive = isRighthand;
		setting.transform.GetChild(1).GetChild(1).GetComponent<MyButtonScript>().isActive = isVibrate;

		// All three panels start with their hide slide, which moves them ScreenSize away and parks
		// them there.
		hideSavedFile = true;
		hideLibrary = true;
		hideNewLibrary = true;
	}

	void Start () {

		// Forces a 16:9 camera aspect whatever the device screen.
		Camera.main.aspect = 1.77777777777777f;

		// The first view is the acoustic solo view for the stored hand.
		if(isRighthand){
			solo_accoustic.SetActive(true);
			currentView = solo_accoustic;
		}else {
			solo_accoustic_left.SetActive(true);
			currentView = solo_accoustic_left;
		}
		// FindGameObjectsWithTag finds only active objects, so this runs after the starting view
		// is activated.
		if(isProVersion) TurnToProVersion();
	}


	/// <summary>
	/// Starts the fade to the view chosen by playMode, guitarType and isRighthand. The overlay
	/// begins fully transparent; Update darkens it over time seconds, swaps the view, then clears
	/// it over the same time.
	/// </summary>
	public void replaceScreen(float time = 1) {
		isReplaced = true;
		timeReplace = time;
		timeTemp = time;
		transScene.GetComponent<SpriteRenderer>().color = new Color(0,0,0,0);
		transScene.SetActive(true);
	}


	/// <summary>
	/// Opens the saved-file panel only if the play button set the flag, and clears the flag so a
	/// later call does nothing.
	/// </summary>
	public void onCloseAds() {
		if(needOpenSavedFilesWhenCloseAds){
			needOpenSavedFilesWhenCloseAds = false;
			showSavedFile = true;
			SavedFilePlayScript.refreshPanel();
		}
	}

	/// <summary>
	/// Reactivates the instrument view first, because the library's show slide hid it when the
	/// slide finished.
	/// </summary>
	void onHideLibrary () {
		if(currentView!=null){
			currentView.SetActive(true);
		}

		hideLibrary = true;
	}
	/// <summary>
	/// The new-chord panel never hides the current view, so there is nothing to restore here.
	/// </summary>
	void onHideNewLibrary () {
		hideNewLibrary = true;
	}
	/// <summary>
	/// Ignored while the panel is still sliding out; init runs before the slide starts.
	/// </summary>
	void onShowNewLibrary () {
		if (!hideNewLibrary) {
			showNewLibrary = true;
			chord_newlibrary.GetComponent<NewChordScript>().init();
		}
	}
	/// <summary>
	/// Restores the view that was hidden when the saved-file slide completed, then starts the slide
	/// out.
	/// </summary>
	void onHideSavedFile () {
		if(currentView!=null){
			currentView.SetActive(true);
		}
		hideSavedFile = true;
	}

	/// <summary>
	/// Only banners that are active right now are found, which is why the fade calls this again
	/// after each view swap. Each found banner gets the ads_pro sprite from Resources, and the ad
	/// banner is hidden.
	/// </summary>
	private void TurnToProVersion() {

		foreach (GameObject target in GameObject.FindGameObjectsWithTag("banner"))
		{
			target.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("ads_pro");
		}
		GooglePlayService.HideBanner();
	}

	/// <summary>
	/// Persists the purchase and calls PlayerPrefs.Save at once, unlike the other settings, then
	/// goes from the pro screen back to the instrument view.
	/// </summary>
	public void GoPro() {
		PlayerPrefs.SetInt("ProVersion",1);
		PlayerPrefs.Save();
		currentView.SetActive(true);
		go_pro.SetActive(false);

		isProVersion = true;
		TurnToProVersion();
	}

	/// <summary>
	/// Closes the info screen and shows the instrument view again.
	/// </summary>
	void GoInfo () {
		currentView.SetActive(true);
		go_info.SetActive(false);
	}

	void Update () {

		// On the first frame past 2 accumulated seconds, the banner is requested once through
		// SendMessage on this object.
		if(!bannerShown) {
			bannerDelay += Time.deltaTime;
			if(bannerDelay>2){
				bannerShown = true;
				gameObject.GetComponent<GooglePlayService>().SendMessage("RequestBanner");
			}
		}


		// Escape closes the topmost open item in this order: an active input box, the new-chord
		// panel, the chord library, saved files, settings, either menu, the pro screen, the info
		// screen. If none is open, the process is killed. Every case returns, so a frame with
		// Escape runs no animation.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			GameObject inputBox = GameObject.Find("inputbox");
			if(inputBox != null&&inputBox.activeSelf){
				inputBox.SetActive(false);
				return;
			}
			// A panel counts as open only once its slide has ended with offsetMax at 0; a panel
			// still sliding is passed over.
			if(chord_newlibrary.transform.GetChild(0).gameObject.GetComponent<RectTransform>().offsetMax.x==0) {
				onHideNewLibrary();
				return;
			}
			if(chord_library.transform.GetChild(0).gameObject.GetComponent<RectTransform>().offsetMax.x==0) {
				onHideLibrary();
				return;
			}
			if(saved_files.transform.GetChild(0).gameObject.GetComponent<RectTransform>().offsetMax.y==0) {
				onHideSavedFile();
				return;
			}
			if(setting.activeSelf) {
				setting.SetActive(false);
				return;
			}
			if(menu_chord.activeSelf) {
				menu_chord.SetActive(false);
				return;
			}
			if(menu_solo.activeSelf){
				menu_solo.SetActive(false);
				return;
			}
			if(go_pro.activeSelf) {
				go_pro.SetActive(false);
				currentView.SetActive(true);
				return;
			}
			if(go_info.activeSelf) {
				go_info.SetActive(false);
				currentView.SetActive(true);
				return;
			}
			Process.GetCurrentProcess().Kill();
			return;
		}

		// The saved-file panel slides vertically by 50 per frame. Example from offset 720: count
		// is -670, so the offset becomes 670, then 620, and so on down to 70 and 20. At 20, count
		// is 30, so the panel snaps to 0, the flag clears and the instrument view is hidden.
		if (showSavedFile) {
			RectTransform rt = saved_files.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
			int count = (int)-rt.offsetMin.y+50;
			if(count<0) {
				rt.offsetMax = new Vector2(0,-count);
				rt.offsetMin = new Vector2(0,-count);
			} else {
				rt.offsetMax = new Vector2(0,0);
				rt.offsetMin = new Vector2(0,0);
				showSavedFile = false;

				currentView.SetActive(false);
			}
			return;
		}
		// Raises the offset by 50 per frame until the next step would reach ScreenSize.y, then
		// parks it exactly there.
		if (hideSavedFile) {
			RectTransform rt = saved_files.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
			int count = (int)-rt.offsetMin.y-50;
			if(count>-ScreenSize.y) {
				rt.offsetMax = new Vector2(0,-count);
				rt.offsetMin = new Vector2(0,-count);
			} else {
				rt.offsetMax = new Vector2(0,ScreenSize.y);
				rt.offsetMin = new Vector2(0,ScreenSize.y);
				hideSavedFile = false;
			}
			return;
		}





		// Same stepping on x: the offset falls by 50 until it is within 50 of 0. It then snaps to
		// 0, hides the instrument view and activates the panel's child 1.
		if (showLibrary) {
			RectTransform rt = chord_library.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
			int count = (int)-rt.offsetMin.x+50;
			if(count<0) {
				rt.offsetMax = new Vector2(-count,0);
				rt.offsetMin = new Vector2(-count,0);
			} else {
				rt.offsetMax = new Vector2(0,0);
				rt.offsetMin = new Vector2(0,0);
				showLibrary = false;

				currentView.SetActive(false);
				chord_library.transform.GetChild(0).GetChild(1).gameObject
					.SetActive(true);
			}
			return;
		}
		// The offset on x rises by 50 per frame and parks at ScreenSize.x.
		if (hideLibrary) {
			RectTransform rt = chord_library.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
			// Child 1 is switched off on every hide frame, before the panel moves.
			chord_library.transform.GetChild(0).GetChild(1).gameObject
				.SetActive(false);
			int count = (int)-rt.offsetMin.x-50;
			if(count>-ScreenSize.x) {
				rt.offsetMax = new Vector2(-count,0);
				rt.offsetMin = new Vector2(-count,0);
			} else {
				rt.offsetMax = new Vector2(ScreenSize.x,0);
				rt.offsetMin = new Vector2(ScreenSize.x,0);
				hideLibrary = false;
			}
			return;
		}






		// The new-chord panel uses the opposite sign: hidden at -ScreenSize.x, it gains 50 per
		// frame (for example -120, -70, -20). At -20 count is -30, so it snaps to 0.
		if (showNewLibrary) {
			RectTransform rt = chord_newlibrary.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
			int count = (int)-rt.offsetMin.x-50;
			if(count>0) {
				rt.offsetMax = new Vector2(-count,0);
				rt.offsetMin = new Vector2(-count,0);
			} else {
				rt.offsetMax = new Vector2(0,0);
				rt.offsetMin = new Vector2(0,0);
				showNewLibrary = false;
			}
			return;
		}
		// Subtracts 50 per frame from 0 until the next step would reach -ScreenSize.x, then parks
		// the panel there.
		if (hideNewLibrary) {
			RectTransform rt = chord_newlibrary.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
			int count = (int)-rt.offsetMin.x+50;
			if(count<ScreenSize.x) {
				rt.offsetMax = new Vector2(-count,0);
				rt.offsetMin = new Vector2(-count,0);
			} else {
				rt.offsetMax = new Vector2(-ScreenSize.x,0);
				rt.offsetMin = new Vector2(-ScreenSize.x,0);
				hideNewLibrary = false;
			}
			return;
		}

		//处理replace切换拉格伦效果
		if (!isReplaced) {
			return;
		}
		// Example with time 1: after 0.25 s, timeTemp is 0.75 and alpha is 0.25. The first frame
		// with timeTemp at or below 0 swaps views and subtracts 1000. After that, timeTemp+1000 is
		// minus the time since the swap, so 0.5 s later alpha is 0.5, and after 1 s the overlay is
		// switched off.
		timeTemp -= Time.deltaTime;
		if (timeTemp > 0) {
			transScene.GetComponent<SpriteRenderer>().color = new Color(0,0,0,1-timeTemp/timeReplace);
		} else if(timeTemp>-1000){
			// All eight views are turned off before exactly one is turned on, so a switch of mode,
			// guitar or hand leaves a single view active.
			solo_accoustic.SetActive(false);
			solo_electronic.SetActive(false);
			chord_accoustic.SetActive(false);
			chord_electronic.SetActive(false);
			solo_accoustic_left.SetActive(false);
			solo_electronic_left.SetActive(false);
			chord_accoustic_left.SetActive(false);
			chord_electronic_left.SetActive(false);
			if(playMode.Equals("solo")){
				if(guitarType.Equals("electronic")){
					if(isRighthand){
						solo_electronic.SetActive(true);
						currentView = solo_electronic;
					}else {
						solo_electronic_left.SetActive(true);
						currentView = solo_electronic_left;
					}
				}else {
					if(isRighthand){
						solo_accoustic.SetActive(true);
						currentView = solo_accoustic;
					}else {
						solo_accoustic_left.SetActive(true);
						currentView = solo_accoustic_left;
					}
				}
			} else {
				if(guitarType.Equals("electronic")){
					if(isRighthand){
						chord_electronic.SetActive(true);
						currentView = chord_electronic;
					}else {
						chord_electronic_left.SetActive(true);
						currentView = chord_electronic_left;
					}
				}else {
					if(isRighthand){
						chord_accoustic.SetActive(true);
						currentView = chord_accoustic;
					}else {
						chord_accoustic_left.SetActive(true);
						currentView = chord_accoustic_left;
					}
				}
			}
			// Pushes timeTemp below -1000 so the swap runs once per fade; the fade-in branch adds
			// the 1000 back to measure time since the swap.
			timeTemp -= 1000;
			// The newly active view's banners were inactive when TurnToProVersion last ran, so it
			// is reapplied.
			if (isProVersion) TurnToProVersion();
		} else {
			if(timeTemp+1000 < -timeReplace) {
				transScene.SetActive(false);
				isReplaced = false;
			}
			transScene.GetComponent<SpriteRenderer>().color = new Color(0,0,0,1+(timeTemp+1000)/timeReplace);
		}
	}

	/// <summary>
	/// Sends OnMouseDown to the play button only if the button is found and its isActive is false.
	/// </summary>
	void onStopPlayRecord () {
		GameObject btn_play_active = GameObject.Find("Btn_play_active");
		if(btn_play_active!=null && btn_play_active.GetComponent<MyButtonScript>().isActive==false) {
			btn_play_active.SendMessage("OnMouseDown");
		}
	}

	/// <summary>
	/// isRecording is cleared and fileLock taken, so the audio thread cannot append while
	/// WriteHeader seeks to 0 and closes the stream. The path is then added to savedFiles with a
	/// ';' terminator.
	/// </summary>
	private void stopRecording() {
		isRecording  = false;
		lock(fileLock) WriteHeader();
		PlayerPrefs.SetString("savedFiles",PlayerPrefs.GetString("savedFiles")+fileName+";");
	}

	/// <summary>
	/// Handles a button returning to normal. Releasing record while the play button exists stops
	/// the recording and presses play; releasing play during a recording stops it and presses
	/// record.
	/// </summary>
	public void OnRestore(object param) {
		if("Btn_record_active".Equals(param)&&GameObject.Find("Btn_play_active")) {
			stopRecording();
			GameObject.Find("Btn_play_active").SendMessage("OnMouseDown");
		} else if("Btn_play_active".Equals(param)) {
			if(isRecording) {
				if(GameObject.Find("Btn_record_active")) {
					stopRecording();
					GameObject.Find("Btn_record_active").SendMessage("OnMouseDown");
				}
			}
		}
	}

	/// <summary>
	/// Dispatches on the pressed button's name. Record opens a new file or, for non-pro users who
	/// already have a saved recording, shows the pro screen. Any other button first ends a running
	/// recording; the rest open menus or panels, change settings or start a view fade.
	/// </summary>
	public void OnButtonDown (object param) {
		if("Btn_record_active".Equals(param)) {
			try {
				isRecording = true;
				// Non-pro users get one recording: once savedFiles is non-empty, isRecording goes
				// back to false and the record button is sent toggleState.
				if(PlayerPrefs.GetString("savedFiles",String.Empty)!=String.Empty && !isProVersion) {
					isRecording = !isRecording;
					GameObject.Find("Btn_record_active").SendMessage("toggleState");
					currentView.SetActive(false);
					go_pro.SetActive(true);
				} else {
					// The file name is the local time to the second, in the form
					// yyyy-MM-dd_HH.mm.ss.wav, under persistentDataPath.
					fileName = Application.persistentDataPath + "/" + System.DateTime.Now.ToString("yyyy-MM-dd_HH.mm.ss") + ".wav";
					// Taken under fileLock because the audio thread already sees isRecording true;
					// it writes nothing until fileStream is set.
					lock(fileLock) StartWriting(fileName);
					GameObject.Find("Btn_play_active").SendMessage("OnMouseDown");
				}
			} catch (Exception e) {
				UnityEngine.Debug.LogError(e.Message);
			}
		} else {
			// Any other button pressed during a recording finalises the file and presses record
			// and play to reset both buttons.
			if(isRecording) {
				stopRecording();
				GameObject.Find("Btn_record_active").SendMessage("OnMouseDown");
				GameObject.Find("Btn_play_active").SendMessage("OnMouseDown");
			}
			if("Btn_play_active".Equals(param)) {
				// Play is toggled straight back, then the saved-file list opens: through an
				// interstitial and onCloseAds for non-pro users (read from PlayerPrefs), or
				// directly for pro users.
				GameObject.Find("Btn_play_active").SendMessage("toggleState");
				if(PlayerPrefs.GetInt("ProVersion",0)!=1){
					needOpenSavedFilesWhenCloseAds = true;
					this.gameObject.GetComponent<GooglePlayService>().SendMessage("ShowInterstitial");
				} else {
					showSavedFile = true;
					SavedFilePlayScript.refreshPanel();
				}
			} else {
				if("Btn_menu_active".Equals(param)) {
					if("solo".Equals(playMode)) menu_solo.SetActive(true);
					else menu_chord.SetActive(true);
				} else {
					if("Btn_menu_back".Equals(param)) {
						// The open menu is found by name from playMode, for example menu_solo in
						// solo mode.
						GameObject.Find("menu_"+playMode).SetActive(false);
					} else {
						if("Btn_chordsLibrary_active".Equals(param)){
							// Starts the library slide only if its hide slide has finished.
							if(!hideLibrary)showLibrary=true;
						} else {
							if("Btn_recordings_normal".Equals(param)) {
								if(!hideSavedFile) {
									showSavedFile = true;
									SavedFilePlayScript.refreshPanel();
								}
								GameObject.Find("menu_"+playMode).SetActive(false);
							} else {
								if("Btn_electricGuitar".Equals(param)) {
									// The rating dialog is requested on the second switch only;
									// later switches do not request it.
									modechangeCount++;
									if(modechangeCount==2){
										Invoker.InvokeShowRateDialog();
									}

									if(guitarType.Equals("electronic"))
										guitarType="accoustic";
									else
										guitarType="electronic";
									replaceScreen();
								} else {
									if("Btn_premium_active".Equals(param)) {
										//go premium
										if(!isProVersion) {
											currentView.SetActive(false);
											go_pro.SetActive(true);
										}
									} else {
										if("Btn_settings_lefthanded".Equals(param)) {
											//lefthand/righthand
											isRighthand = !isRighthand;
											// Stored as 1 or 0; the fade then rebuilds the view
											// for the new hand.
											PlayerPrefs.SetInt("righthand",isRighthand? 1 : 0);
											replaceScreen();
										} else {
											if("Btn_settings_vibration_on".Equals(param)) {
												//change vibrate state
												isVibrate = !isVibrate;
												PlayerPrefs.SetInt("vibration",isVibrate? 1 : 0);
												// Vibrates once as feedback when turned on.
												if(isVibrate) Handheld.Vibrate();
											}	else {
												if("Btn_settings_back".Equals(param)){
													setting.SetActive(false);
												}	else {
													if("Btn_info_normal".Equals(param)){
														//go info
														currentView.SetActive(false);
														go_info.SetActive(true);
														GameObject.Find("menu_"+playMode).SetActive(false);
													} else {
														if("Btn_mode_solo_normal".Equals(param)) {
															// The menu is closed before playMode flips, because
															// its name is built from playMode.
															GameObject.Find("menu_"+playMode).SetActive(false);
															if("solo".Equals(playMode))
																playMode="chord";
															else
																playMode="solo";
															replaceScreen();
														} else {
															if("Btn_moreApps_normal".Equals(param)) {
																GameObject.Find("menu_"+playMode).SetActive(false);
																Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
															} else {
																if("Btn_settings_normal".Equals(param)) {
																	setting.SetActive(true);
																	GameObject.Find("menu_"+playMode).SetActive(false);
																} else {
																	if("Btn_premium_normal".Equals(param)) {
																		//go premium
																		if(!isProVersion) {
																			currentView.SetActive(false);
																			go_pro.SetActive(true);
																		}
																		GameObject.Find("menu_"+playMode).SetActive(false);
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Reads the mixer rate for the header, closes any open stream, then creates or truncates the
	/// file and writes 44 zero bytes so samples start at offset 44. If the file cannot be created,
	/// fileStream stays null and nothing is recorded.
	/// </summary>
	private void StartWriting(String name)
	{
		UnityEngine.Debug.Log("StartWriting" + name);
		outputRate = AudioSettings.outputSampleRate;
		try
		{
			if (fileStream != null)
			{
				fileStream.Close();
				fileStream = null;
			}
			fileStream = new System.IO.FileStream(name, System.IO.FileMode.Create);
			byte empty = 0;
			for (int i = 0; i < headerSize; i++)
			{ //预留文件头大小，以便于在文件保存结束的时候在文件开始处写入文件头
				fileStream.WriteByte(empty);
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.Log(ex.Message);
		}
	}

	/// <summary>
	/// Writes only while recording with an open stream, under the same lock that StartWriting and
	/// WriteHeader take on the main thread. Exceptions are caught and ignored.
	/// </summary>
	private void OnAudioFilterRead(float[] data, int channels)
	{

		try
		{
			if (isRecording && fileStream != null && data != null && data.Length > 0)
			{
				lock (fileLock) ConvertAndWrite(data);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Scales each sample by 32767 and truncates it to Int16 (0.5 gives 16383, -1.0 gives -32767).
	/// Each value is stored in two bytes in machine byte order at index i*2, keeping the buffer's
	/// interleaved channel order.
	/// </summary>
	private void ConvertAndWrite(float[] dataSource)
	{
		try
		{
			Int16[] intData = new Int16[dataSource.Length];
			Byte[] bytesData = new Byte[dataSource.Length * 2];
			int rescaleFactor = 32767; //to convert float to Int16

			for (int i = 0; i < dataSource.Length; i++)
			{
				intData[i] = (short)(dataSource[i] * rescaleFactor);
				Byte[] byteArr = BitConverter.GetBytes(intData[i]);
				byteArr.CopyTo(bytesData, i * 2);
			}
			if (fileStream != null)
			{
				fileStream.Write(bytesData, 0, bytesData.Length);
			}
		}
		catch {
			
		}
	}


	/// <summary>
	/// Overwrites the reserved bytes with a PCM header for two channels of 16-bit samples at
	/// outputRate, sizing it from the final file length, then closes the stream. Example: 192000
	/// data bytes give a length of 192044, a ChunkSize of 192036 and a data size of 192000.
	/// </summary>
	private void WriteHeader()
	{
		UnityEngine.Debug.Log("WriteHeader");
		try
		{
			if (fileStream == null)
			{
				return;
			}

			fileStream.Seek(0, System.IO.SeekOrigin.Begin);

			//ChunkID 4bytes
			Byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
			fileStream.Write(riff, 0, 4);
			//ChunkSize 4bytes
			Byte[] chunkSize = BitConverter.GetBytes(fileStream.Length - 8);
			// GetBytes of a long yields 8 bytes; only the first 4 are written, which on
			// little-endian devices are the low 32 bits.
			fileStream.Write(chunkSize, 0, 4);
			//Format 4bytes
			Byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
			fileStream.Write(wave, 0, 4);
			//Subchunk1ID 4bytes
			Byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
			fileStream.Write(fmt, 0, 4);
			//Subchunk1Size 4 bytes
			Byte[] subChunk1 = BitConverter.GetBytes(16);//16 for PCM
			fileStream.Write(subChunk1, 0, 4);

			UInt16 two = 2;
			UInt16 one = 1;

			//AudioFormat 2bytes
			Byte[] audioFormat = BitConverter.GetBytes(one);
			fileStream.Write(audioFormat, 0, 2);
			//Channels 2bytes
			Byte[] numChannels = BitConverter.GetBytes(two); //两通道
			fileStream.Write(numChannels, 0, 2);
			//SampleRate 4bytes
			Byte[] sampleRate = BitConverter.GetBytes(outputRate);
			fileStream.Write(sampleRate, 0, 4);
			//ByteRate 4bytes
			Byte[] byteRate = BitConverter.GetBytes(outputRate * 2 * 2);
			// Bytes per second are the rate times 2 channels times 2 bytes, so 44100 gives 176400.
			fileStream.Write(byteRate, 0, 4);
			//BlockAlign 2bytes
			UInt16 blockAlign = 2 * 2;
			Byte[] blockBytes = BitConverter.GetBytes(blockAlign);
			fileStream.Write(blockBytes, 0, 2);
			//BitsPerSample 2bytes
			UInt16 bps = (UInt16)(two * 8);
			Byte[] bitsPerSample = BitConverter.GetBytes(bps);
			fileStream.Write(bitsPerSample, 0, 2);
			//Subchunk2ID 4bytes
			Byte[] dataString = System.Text.Encoding.UTF8.GetBytes("data");
			fileStream.Write(dataString, 0, 4);
			//Subchunk2Size 4bytes
			Byte[] subChunk2 = BitConverter.GetBytes(fileStream.Length - headerSize);
			fileStream.Write(subChunk2, 0, 4);

			//完成了文件头的写入，接着关闭写入流
			fileStream.Close();
			// Nulling the field stops further writes from OnAudioFilterRead and lets StartWriting
			// open a fresh file.
			fileStream = null;

		}
		catch (Exception ex)
		{
			UnityEngine.Debug.Log(ex.Message);
		}

	}
}
