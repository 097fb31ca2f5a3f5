// Stands in for the game's scene and prefab files: builds each scene's objects, inspector fields, tweens and buttons.
using System;
using UnityEngine;

/// <summary>
/// Scene builders and resource builders live here as delegates; Host calls them by name, so nothing
/// is built until a scene is loaded or a resource path is requested.
/// </summary>
public static class Scenes
{
	// 画面外（ここまで動いたウィジェットは見えない）
	public const float OFF = 3000f;

	/// <summary>
	/// The array order fixes each clip's position in the SoundManager's mAudioClipSEs, which
	/// MainMenuScene builds from these names with a length of 0.5 seconds each.
	/// </summary>
	static readonly string[] SE = {
		"se_btn", "se_decide", "se_menu", "se_dmg", "se_hit", "se_bom", "se_gun", "se_throw",
		"se_punch", "se_coin", "se_pan", "se_jingle", "se_count1", "se_count2"
	};
	/// <summary>
	/// Same as the effects list: the order is the index order of mAudioClipBGMs, and each clip is
	/// given a length of 60 seconds.
	/// </summary>
	static readonly string[] BGM = {
		"bgm_menu", "bgm_country", "bgm_desert", "bgm_ice", "bgm_halloween", "bgm_gameover", "bgm_gameclear", "bgm_title"
	};

	/// <summary>
	/// Must run before any scene is loaded, because MainMenuScene itself calls Resources.Load on
	/// the two list item paths registered below.
	/// </summary>
	public static void Register ()
	{
		Host.RegisterScene ("MainMenu", MainMenuScene);
		Host.RegisterScene ("GameBase", GameBaseScene);
		Host.RegisterScene ("Result", ResultScene);
		// Title gets an empty builder, so loading it creates no objects at all.
		Host.RegisterScene ("Title", () => { });
		// All four map names share one builder, so Map01 to Map04 build the same ground and walls;
		// i = 1 gives "Map01".
		for (int i = 1; i <= 4; i++) {
			Host.RegisterScene ("Map0" + i, MapScene);
		}
		// Each bullet prefab passes a setter that stores its "Hit" particle in that type's own
		// field; only Bullet03 stores it as mParticleBom, and only Bullet03 and Bullet05 are
		// kinematic.
		Host.RegisterResource ("Prefab/GameObject/Bullet01", () => Shot<Bullet> ("Bullet01", false, (b, p) => b.mParticleHit = p));
		Host.RegisterResource ("Prefab/GameObject/Bullet03", () => Shot<Grenade> ("Bullet03", true, (b, p) => b.mParticleBom = p));
		Host.RegisterResource ("Prefab/GameObject/Bullet04", () => Shot<Shuriken> ("Bullet04", false, (b, p) => b.mParticleHit = p));
		Host.RegisterResource ("Prefab/GameObject/Bullet05", () => Shot<Arm> ("Bullet05", true, (b, p) => b.mParticleHit = p));
		Host.RegisterResource ("Prefab/GameObject/Coin", CoinPrefab);
		Host.RegisterResource ("Prefab/GameObject/Enemy01", EnemyPrefab);
		// A null parent leaves the particle object at the root, and the delegate returns its
		// GameObject rather than the ParticleSystem.
		Host.RegisterResource ("Prefab/Particle/CFXM2_SoulsEscape", () => Particle ("CFXM2_SoulsEscape", null, 2f).gameObject);
		Host.RegisterResource ("Prefab/UI/ListItemAcv", AcvItemPrefab);
		Host.RegisterResource ("Prefab/UI/ListItemHistory", HistoryItemPrefab);
		// Every player texture path gets a placeholder texture, so loading any entry of
		// Const.TEX_PLAYER returns an object.
		foreach (string tex in Const.TEX_PLAYER) {
			Blank (tex);
		}
		// These four are registered under the "Textures/Game/" prefix, for example
		// "Textures/Game/060".
		foreach (string tex in new[] { "032 copy", "036 copy", "047 copy", "060" }) {
			Blank ("Textures/Game/" + tex);
		}
	}

	//------------------------------------------------------------
	// Helpers
	//------------------------------------------------------------
	static void Blank (string path)
	{
		// The builder makes a new Texture on every load and names it with the full path, not just
		// the file part.
		Host.RegisterResource (path, () => new Texture { name = path });
	}

	/// <summary>
	/// The tag is set only when one is given, and a parented object has its local position reset so
	/// it sits on the parent's origin.
	/// </summary>
	static GameObject Obj (string name, GameObject parent = null, string tag = null, bool active = true)
	{
		GameObject go = new GameObject (name);
		if (tag != null) {
			go.tag = tag;
		}
		if (parent != null) {
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		// Activation comes last, so an object created inactive is still named, tagged and parented
		// first.
		go.SetActive (active);
		return go;
	}

	/// <summary>
	/// Returns the same object so a call can wrap Obj and keep chaining.
	/// </summary>
	static GameObject At (GameObject go, float x, float y, float z = 0f)
	{
		go.transform.localPosition = new Vector3 (x, y, z);
		return go;
	}

	static UILabel Label (string name, GameObject parent, string text)
	{
		// The label gets its own child object under the parent, named as given.
		UILabel label = Obj (name, parent).AddComponent<UILabel> ();
		label.text = text;
		return label;
	}

	static UILocalize Localized (string name, GameObject parent)
	{
		// The text starts empty; the UILocalize added on the same object sits beside a UILabel.
		return Label (name, parent, "").gameObject.AddComponent<UILocalize> ();
	}

	/// <summary>
	/// Generic so a caller can ask for a UISlicedSprite instead of a plain UISprite while still
	/// getting the name, parent and active flag handled.
	/// </summary>
	static T Sprite<T> (string name, GameObject parent, string sprite, bool active = true) where T : UISprite
	{
		T spr = Obj (name, parent, null, active).AddComponent<T> ();
		spr.spriteName = sprite;
		return spr;
	}

	static UISprite Sprite (string name, GameObject parent, string sprite, bool active = true)
	{
		return Sprite<UISprite> (name, parent, sprite, active);
	}

	// NGUI のボタン: クリックで target に function を送る
	static GameObject Button (string name, GameObject parent, Component target, string function, bool active = true)
	{
		// Every button uses the "btn" sprite; passing active false hides the whole button, and the
		// Shell then ignores it because it checks activeInHierarchy.
		GameObject go = Sprite (name, parent, "btn", active).gameObject;
		UIButtonMessage msg = go.AddComponent<UIButtonMessage> ();
		// The target is stored as a GameObject, so the message goes to that object and not just to
		// the component passed in.
		msg.target = target.gameObject;
		msg.functionName = function;
		return go;
	}

	// play: 有効なまま置く（表示されると再生）
	static T Tween<T> (GameObject go, float duration, Component receiver = null, string call = null, bool play = false) where T : UITweener
	{
		T tween = go.AddComponent<T> ();
		tween.duration = duration;
		// A null receiver leaves eventReceiver null, so callWhenFinished has nowhere to go even
		// when a name is given.
		tween.eventReceiver = receiver == null ? null : receiver.gameObject;
		tween.callWhenFinished = call;
		// With the default play = false the tween is added disabled and does not run until it is
		// enabled.
		tween.enabled = play;
		return tween;
	}

	static TweenPosition Slide (GameObject go, Vector3 from, Vector3 to, float duration, Component receiver = null, string call = null)
	{
		// Slides always use the default play = false, so every slide from this helper starts
		// disabled.
		TweenPosition tween = Tween<TweenPosition> (go, duration, receiver, call);
		tween.from = from;
		tween.to = to;
		return tween;
	}

	static Vector3 V (float x, float y, float z = 0f)
	{
		// Shorthand used throughout; z defaults to 0 for the UI positions.
		return new Vector3 (x, y, z);
	}

	// 画面外から入る表示用と、外へ出る非表示用
	static TweenPosition[] Dialog (GameObject go, Component receiver, string showCall, string hideCall)
	{
		// The dialog starts parked at y = OFF, out of sight, before any tween is enabled.
		At (go, 0, OFF);
		// Index 0 slides in from OFF to 0 and index 1 slides back out; a receiver is passed only
		// when its call name is set.
		return new[] {
			Slide (go, V (0, OFF), V (0, 0), 0.3f, showCall == null ? null : receiver, showCall),
			Slide (go, V (0, 0), V (0, OFF), 0.3f, hideCall == null ? null : receiver, hideCall)
		};
	}

	/// <summary>
	/// Shared help text used by both the MainMenu and the GameBase help panels.
	/// </summary>
	const string HELP = "Move with the arrow keys or the stick, fire with the button, pick up coins.";

	// ヘルプ: 表示し終わると FinishedMoving、OK ボタン付き
	static TweenPosition Help (MonoBehaviour ctrl, string text)
	{
		GameObject go = ctrl.gameObject;
		// Child names are built from the owner's name: an owner named "Help" gets "Label Help" and
		// "Button HelpOk".
		Label ("Label " + go.name, go, text);
		Button ("Button " + go.name + "Ok", go, ctrl, "OnHelpOkBtnClicked");
		// Only the show tween is returned and it reports FinishedMoving to the controller; the
		// hide tween still exists on the object but has no receiver.
		return Dialog (go, ctrl, "FinishedMoving", null) [0];
	}

	// "名前" は一回、"名前~" はループ
	static Animation Clips (GameObject go, string names)
	{
		Animation anim = go.AddComponent<Animation> ();
		// Names are split on single spaces: "jump~" becomes clip "jump" with WrapMode.Loop, and
		// "dying" becomes "dying" with WrapMode.Once.
		foreach (string n in names.Split (' ')) {
			bool loop = n.EndsWith ("~");
			string clip = n.TrimEnd ('~');
			// Every clip is given a length of one second.
			anim.AddClip (new AnimationClip { name = clip, length = 1f, wrapMode = loop ? WrapMode.Loop : WrapMode.Once }, clip);
		}
		return anim;
	}

	static ParticleSystem Particle (string name, GameObject parent, float duration)
	{
		// With a null parent, Obj leaves the particle object at the root of the scene.
		ParticleSystem ps = Obj (name, parent).AddComponent<ParticleSystem> ();
		ps.duration = duration;
		return ps;
	}

	static Renderer Body (GameObject owner)
	{
		// The renderer sits on a child named "Body", while the Body component on the owner points
		// at it.
		Renderer rend = Obj ("Body", owner).AddComponent<Renderer> ();
		owner.AddComponent<Body> ().mRendererBody = rend;
		// The renderer is returned so EnemyPrefab can hand the same one to DamageEffector.
		return rend;
	}

	static T Sphere<T> (GameObject go, float radius, float height, bool trigger, bool gravity) where T : Component
	{
		// The collider center is raised by height on y, so with radius = height the sphere's
		// bottom rests on the owner's origin.
		SphereCollider col = go.AddComponent<SphereCollider> ();
		col.radius = radius;
		col.center = V (0, height);
		col.isTrigger = trigger;
		// A Rigidbody is always added; gravity comes from the caller, and kinematic is left for
		// the caller to set.
		Rigidbody body = go.AddComponent<Rigidbody> ();
		body.useGravity = gravity;
		// The behaviour is added after the collider and body and is the value returned.
		return go.AddComponent<T> ();
	}

	static GameObject UIRoot ()
	{
		// Each scene that has UI builds its own root, and every root carries an FPS label driven
		// by FPSCounter.
		GameObject root = Obj ("UI Root");
		root.AddComponent<UIRoot> ();
		root.AddComponent<NGUIUtilScalableUIRoot> ();
		Label ("Label FPS", root, "FPS : 0").gameObject.AddComponent<FPSCounter> ();
		return root;
	}

	static Toast Toast (GameObject parent)
	{
		// The toast is tagged "Toast" and parked at y = OFF, so it starts off screen.
		GameObject go = At (Obj ("Toast", parent, "Toast"), 0, OFF);
		Toast toast = go.AddComponent<Toast> ();
		toast.mLocalToast = Localized ("Label Toast", go);
		// The show slide goes from OFF to y = 200 in 0.3 seconds and calls ShowFinished on the
		// toast.
		toast.mPosShow = Slide (go, V (0, OFF), V (0, 200), 0.3f, toast, "ShowFinished");
		// The hide slide runs for 3 seconds and ends at OFF * 1.5 = 4500, well past the 2000
		// visibility limit, then calls HideFinished.
		toast.mPosHide = Slide (go, V (0, 200), V (0, OFF * 1.5f), 3f, toast, "HideFinished");
		return toast;
	}

	// 暗転パネル（表示されるとフェードし、終わると call）
	static GameObject BlackOut (GameObject parent, Component receiver, string call)
	{
		// Created inactive, so it stays off screen and out of the Shell's listing until something
		// activates it.
		GameObject go = Sprite ("Panel BlackOut", parent, "blackout", false).gameObject;
		// The alpha tween is added with play = true and a from of 0, so it starts fading as soon
		// as the panel becomes active.
		Tween<TweenAlpha> (go, 0.5f, receiver, call, true).from = 0f;
		return go;
	}

	// 開幕の黒スプライト（縮んで消える）
	static TweenScale Opening (string name, GameObject parent, Component receiver, string call, bool play)
	{
		// With play = false the sprite stays at full size and covers the view until the tween is
		// enabled.
		TweenScale tween = Tween<TweenScale> (Sprite (name, parent, "blackout").gameObject, 0.5f, receiver, call, play);
		tween.from = Vector3.one;
		// Scale ends at zero, which the Shell's Visible check treats as hidden, so the sprite
		// drops out of the listing once the tween finishes.
		tween.to = Vector3.zero;
		return tween;
	}

	//------------------------------------------------------------
	// Prefabs
	//------------------------------------------------------------
	static GameObject Shot<T> (string name, bool kinematic, Action<T, ParticleSystem> setHit) where T : MonoBehaviour
	{
		// Shots are root objects tagged "Bullet" with a 0.2 radius trigger and no gravity.
		GameObject go = Obj (name, null, "Bullet");
		go.AddComponent<Renderer> ();
		T shot = Sphere<T> (go, 0.2f, 0f, true, false);
		// Kinematic is set on the Rigidbody that Sphere just added.
		go.GetComponent<Rigidbody> ().isKinematic = kinematic;
		// The hit particle lasts 0.2 seconds and is a child named "Hit"; setHit decides which
		// field receives it.
		setHit (shot, Particle ("Hit", go, 0.2f));
		return go;
	}

	static GameObject CoinPrefab ()
	{
		GameObject go = Obj ("Coin");
		go.AddComponent<Renderer> ();
		// The coin has a 0.4 radius trigger collider but no Rigidbody and no tag.
		SphereCollider col = go.AddComponent<SphereCollider> ();
		col.radius = 0.4f;
		col.isTrigger = true;
		go.AddComponent<Coin> ();
		return go;
	}

	static GameObject EnemyPrefab ()
	{
		GameObject go = Obj ("Enemy01", null, "Enemy");
		// The returned renderer is the same one held by the Body component and is also given to
		// DamageEffector below.
		Renderer body = Body (go);
		// The four zombie movement clips loop, while getting_hit and dying play once.
		Clips (go, "jump~ zombie_idle~ zombie_walk~ zombie_attack~ getting_hit dying");
		// Radius 0.75 with the center 0.75 up puts the bottom of the sphere at y = 0; it is solid
		// and falls under gravity.
		Enemy enemy = Sphere<Enemy> (go, 0.75f, 0.75f, false, true);
		enemy.mShadow = Obj ("Shadow", go);
		enemy.mParticleDeth = Particle ("Souls", go, 1.5f);
		DamageEffector dmg = go.AddComponent<DamageEffector> ();
		dmg.mRendererBody = body;
		dmg.mParticleBlood = Particle ("Blood", go, 0.3f);
		return go;
	}

	static GameObject AcvItemPrefab ()
	{
		GameObject go = Obj ("ListItemAcv");
		AcvListItem item = go.AddComponent<AcvListItem> ();
		// The text is reachable both through mLocalAcvTxt and through the UILabel on the same
		// object.
		item.mLocalAcvTxt = Localized ("Label AcvTxt", go);
		item.mLabelAcvTxt = item.mLocalAcvTxt.GetComponent<UILabel> ();
		// The marker sprite starts as "acv_not".
		item.mSpriteAcv = Sprite ("Sprite Acv", go, "acv_not");
		// UIDragPanelContents lets the item take part in dragging the list it is placed in.
		go.AddComponent<UIDragPanelContents> ();
		return go;
	}

	static GameObject HistoryItemPrefab ()
	{
		GameObject go = Obj ("ListItemHistory");
		HistoryListItem item = go.AddComponent<HistoryListItem> ();
		// The history item keeps a localized caption and a separate value label starting at "0".
		item.mLocalHistoryTxt = Localized ("Label HistoryTxt", go);
		item.mLabelHistoryValue = Label ("Label HistoryValue", go, "0");
		go.AddComponent<UIDragPanelContents> ();
		return go;
	}

	//------------------------------------------------------------
	// MainMenu
	//------------------------------------------------------------
	// スクロールリスト（グリッドとドラッグパネル付き）
	static GameObject List (string name, GameObject parent, bool active, out GameObject grid, out UIDraggablePanel drag)
	{
		// The list object can start inactive, which hides the grid inside it as well.
		GameObject list = Obj ("List " + name, parent, null, active);
		grid = Obj ("Grid " + name, list);
		grid.AddComponent<UIGrid> ();
		// The drag panel goes on the list itself and the UIGrid on its child, and both come back
		// through out parameters so the caller can reuse its variables for a second list.
		drag = list.AddComponent<UIDraggablePanel> ();
		return list;
	}

	static MenuUI Panel (string name, GameObject parent, MainMenu menu)
	{
		// Panels are left at their local origin; they are not parked off screen.
		GameObject go = Obj (name, parent);
		go.AddComponent<UIPanel> ();
		MenuUI ui = go.AddComponent<MenuUI> ();
		// The enter slide comes in from x = OFF and reports finishedChangePanel to MainMenu; the
		// exit slide leaves to x = -OFF and reports finishedInvisible to the panel's own MenuUI.
		// Both start disabled.
		Slide (go, V (OFF, 0), V (0, 0), 0.3f, menu, "finishedChangePanel");
		Slide (go, V (0, 0), V (-OFF, 0), 0.3f, ui, "finishedInvisible");
		return ui;
	}

	static void MainMenuScene ()
	{
		// シーンをまたぐもの
		GameObject root = Obj ("RootController", null, "RootController");
		// The controllers that carry across scenes hang under this tagged root, and each child is
		// tagged with its own name.
		root.AddComponent<RootController> ();
		StageController stage = Obj ("StageController", root, "StageController").AddComponent<StageController> ();
		StyleController style = Obj ("StyleController", root, "StyleController").AddComponent<StyleController> ();
		Obj ("CoinController", root, "CoinController").AddComponent<CoinController> ();
		GameObject sound = Obj ("SoundManager", root);
		AudioSource bgm = sound.AddComponent<AudioSource> ();
		SoundManager sm = sound.AddComponent<SoundManager> ();
		// The SoundManager's BGM source is the AudioSource on the same object.
		sm.mAudioSourceBGM = bgm;
		// Clips are built from the name tables above, so they come in the same order as those
		// tables.
		sm.mAudioClipBGMs = Array.ConvertAll (BGM, n => new AudioClip { name = n, length = 60f });
		sm.mAudioClipSEs = Array.ConvertAll (SE, n => new AudioClip { name = n, length = 0.5f });
		Obj ("ResultGameValue", root, "ResultGameValue").AddComponent<ResultGameValue> ();

		// ShopManager is a root object of its own, outside RootController.
		Obj ("ShopManager").AddComponent<ShopManager> ();

		// The camera starts at (0, 1, -10); both tweens below are disabled, one moving it to z =
		// -6 and one turning it to 10 degrees on x.
		GameObject camera = At (Obj ("Main Camera", null, "MainCamera"), 0, 1, -10);
		TweenPosition camPos = Tween<TweenPosition> (camera, 0.5f);
		camPos.from = V (0, 1, -10);
		camPos.to = V (0, 1, -6);
		TweenRotation camRot = Tween<TweenRotation> (camera, 0.5f);
		camRot.to = V (10, 0, 0);

		// The menu player has the Player tag, so the Shell reports it in its player line.
		GameObject player = Obj ("Player", null, "Player");
		Body (player);
		Clips (player, "gun_idle~ idle~ fighting_idle~ shooting_gun throwing combo_punch_1");
		PlayerMainManu pmm = player.AddComponent<PlayerMainManu> ();
		pmm.mObjGun = Obj ("Gun", player);
		pmm.mShuriken = Obj ("Shuriken", player);
		player.AddComponent<DragRotate> ();

		GameObject ui = UIRoot ();
		GameObject menuObj = Obj ("MainMenu", ui);
		MainMenu menu = menuObj.AddComponent<MainMenu> ();
		// One inactive mask is shared by MainMenu, ShopController, ShopInAppController and the
		// help panel.
		GameObject mask = Obj ("Mask", ui, null, false);
		menu.mMask = mask;
		// One toast is shared by the stage and style controllers and, further down, by the in-app
		// shop controller.
		Toast toast = Toast (ui);
		stage.mToast = toast;
		style.mToast = toast;
		Label ("Label CoinCount", ui, "x0");
		Label ("Label StyleName", ui, "");

		// Every button on the bar sends its message to the MainMenu component.
		GameObject bar = Obj ("Menu", ui);
		Button ("Button Stage", bar, menu, "OnStageBtnClicked");
		Button ("Button Style", bar, menu, "OnStyleBtnClicked");
		Button ("Button Shop", bar, menu, "OnShopBtnClicked");
		Button ("Button Achievement", bar, menu, "OnAcvBtnClicked");
		Button ("Button Option", bar, menu, "OnOptionBtnClicked");
		Button ("Button Start", bar, menu, "OnStartBtnClicked");
		Button ("Button Return", bar, menu, "OnReturnBtnClicked");

		// ステージ
		GameObject pStage = Panel ("UI Stage", ui, menu).gameObject;
		Label ("Label StageName", pStage, "");
		Label ("Label HighScore", pStage, "High Score");
		Label ("Label HighScoreValue", pStage, "0");
		Sprite ("Sprite StageImg", pStage, "stage_001");
		// The stage arrows send their messages to the StageController under RootController, not to
		// the panel.
		Button ("Button StageLeft", pStage, stage, "OnStageLeftBtnClicked");
		Button ("Button StageRight", pStage, stage, "OnStageRightBtnClicked");

		// スタイル
		GameObject pStyle = Panel ("UI Style", ui, menu).gameObject;
		Button ("Button StyleLeft", pStyle, style, "OnStyleLeftBtnClicked");
		Button ("Button StyleRight", pStyle, style, "OnStyleRightBtnClicked");
		Localized ("Label Weapon Name", pStyle);
		// i runs from 1 to 4, giving "Sprite Heart1" to "Sprite Heart4" plus four stars each for
		// reload and speed.
		for (int i = 1; i <= 4; i++) {
			Sprite ("Sprite Heart" + i, pStyle, "heart_on");
			Sprite ("Sprite Reload Star" + i, pStyle, "star");
			Sprite ("Sprite Speed Star" + i, pStyle, "star");
		}

		// ショップ
		MenuUI shopUI = Panel ("UI Shop", ui, menu);
		GameObject pShop = shopUI.gameObject;
		// The tag is set after Panel has built the object, so the controllers added next share a
		// tagged object.
		pShop.tag = "ShopController";
		ShopController shop = pShop.AddComponent<ShopController> ();
		shop.mMask = mask;
		ShopInAppController inApp = pShop.AddComponent<ShopInAppController> ();
		inApp.mMask = mask;
		inApp.mToast = toast;
		// Outfit i is labelled with Const.STYLE_NAME[i + 1], so entry 0 is not used here; "Jack"
		// gets "Button Jack", OnBtnJackClicked and a price of x20, and the rest get x30.
		string[] outfits = { "Jack", "Skeleton", "Ninja", "Crazy" };
		for (int i = 0; i < outfits.Length; i++) {
			Button ("Button " + outfits [i], pShop, inApp, "OnBtn" + outfits [i] + "Clicked");
			Label ("Label " + outfits [i], pShop, Const.STYLE_NAME [i + 1]);
			Label ("Label NeedCoin " + outfits [i], pShop, i == 0 ? "x20" : "x30");
			Sprite ("Bought " + outfits [i], pShop, "bought");
		}
		Button ("Button Coin5", pShop, shop, "OnBtnCoin5Clicked");
		Button ("Button Coin20", pShop, shop, "OnBtnCoin20Clicked");
		Button ("Button Ad", pShop, shop, "OnBtnAdClicked");
		Label ("Label Ad", pShop, "Remove Ad");
		Sprite ("Bought Ad", pShop, "bought");
		Button ("Button Restore", pShop, shop, "OnBtnRestoreClicked");
		GameObject okNg = Obj ("OkNgDialog", pShop);
		// Dialog is used only to park the confirm dialog off screen; it has no receiver for either
		// tween.
		Dialog (okNg, null, null, null);
		Localized ("Label OkNgMsg", okNg);
		Button ("Button ShopOk", okNg, inApp, "OnDlgOkBtnClicked");
		Button ("Button ShopNg", okNg, inApp, "OnDlgNgBtnClicked");
		// The connect panel is not parked or made inactive, so it counts as visible from the
		// start.
		GameObject connect = Sprite ("Panel Connect", pShop, "connect").gameObject;
		Label ("Label Connect", connect, "Connecting...");
		Sprite ("Sprite Progress", connect, "progress").gameObject.AddComponent<Progress> ();
		// The simple dialog is also parked off screen, and its OK button goes to ShopController
		// rather than the in-app controller.
		GameObject simple = Obj ("SimpleDialog", pShop);
		Dialog (simple, null, null, null);
		Localized ("Label SimpleMsg", simple);
		Button ("Button SimpleOk", simple, shop, "OnSimpleDlgBtnClicked");

		// 実績・戦歴
		MenuUI acvUI = Panel ("UI Acv", ui, menu);
		acvUI.isDynamicStatic = true;
		GameObject pAcv = acvUI.gameObject;
		UIAchievement acv = pAcv.AddComponent<UIAchievement> ();
		Button ("Button AcvList", pAcv, acv, "OnBtnAcvClicked");
		Button ("Button HistoryList", pAcv, acv, "OnBtnHistoryClicked");
		acv.mLblBtnAcv = Label ("Label BtnAcv", pAcv, "Achievements");
		acv.mLblBtnHistory = Label ("Label BtnHistory", pAcv, "History");
		// The history caption starts grey, and only its filter is active, which matches the
		// achievement list being the one shown first.
		acv.mLblBtnHistory.color = Color.gray;
		acv.mFilterBtnAcv = Sprite ("Filter BtnAcv", pAcv, "filter", false).gameObject;
		acv.mFilterBtnHistory = Sprite ("Filter BtnHistory", pAcv, "filter").gameObject;
		GameObject grid;
		UIDraggablePanel drag;
		// The achievement list starts active and the history list inactive; both reuse the grid
		// and drag variables.
		acv.mObjListAcv = List ("Acv", pAcv, true, out grid, out drag);
		SclollListAcv sAcv = acv.mObjListAcv.AddComponent<SclollListAcv> ();
		// These loads need Register to have run, because it is Register that maps these paths to
		// the item builders.
		sAcv.mObjScrollListItemAcv = (GameObject)Resources.Load ("Prefab/UI/ListItemAcv");
		sAcv.mObjGrid = grid;
		sAcv.mDragPnl = drag;
		acv.mObjListHistory = List ("History", pAcv, false, out grid, out drag);
		SclollListHistory sHistory = acv.mObjListHistory.AddComponent<SclollListHistory> ();
		sHistory.mObjScrollListItemHistory = (GameObject)Resources.Load ("Prefab/UI/ListItemHistory");
		sHistory.mObjGrid = grid;
		sHistory.mDragPnl = drag;

		// オプション
		GameObject pOption = Panel ("UI Option", ui, menu).gameObject;
		OptionController option = pOption.AddComponent<OptionController> ();
		Sprite<UISlicedSprite> ("SlicedSprite BGM", Button ("Button BGM", pOption, option, "OnBtnChkBgmClicked"), "check_box");
		Sprite<UISlicedSprite> ("SlicedSprite SE", Button ("Button SE", pOption, option, "OnBtnChkSeClicked"), "check_box");
		Label ("Label BGM", pOption, "Music");
		Label ("Label SE", pOption, "Sounds");

		// ヘルプ（初回のスタート）
		HelpController helpCtrl = Obj ("Help", ui, null, false).AddComponent<HelpController> ();
		// The help panel starts inactive, and its show tween reports back to the HelpController.
		helpCtrl.mTweenHelp = Help (helpCtrl, HELP);
		helpCtrl.mMainMenu = menu;
		helpCtrl.mObjMask = mask;
		menu.mHelpCtrl = helpCtrl;

		GameObject open = Obj ("Panel Open", ui);
		// The opening sprite does not play yet and calls finishedOpen on MainMenu when it ends.
		Opening ("Sprite (blackout) Open", open, menu, "finishedOpen", false);
		// The blackout is inactive until something activates it, and then calls finishedBlackOut
		// on MainMenu.
		menu.mPanelBlackOut = BlackOut (ui, menu, "finishedBlackOut");
	}

	//------------------------------------------------------------
	// GameBase
	//------------------------------------------------------------
	static void GameBaseScene ()
	{
		GameController game = Obj ("GameController", null, "GameController").AddComponent<GameController> ();
		// The game menu is a child of the GameController object.
		GameMenuController gameMenu = Obj ("GameMenu", game.gameObject).AddComponent<GameMenuController> ();
		// An empty root tagged GameObjectRoot; nothing is attached to it here.
		Obj ("GameObjectRoot", null, "GameObjectRoot");
		Obj ("BulletGenerator", null, "BulletGenerator").AddComponent<BulletGenerator> ();
		Obj ("EnemyGenerator", null, "EnemyGenerator").AddComponent<EnemyGenerator> ();
		CoinGenerator coins = Obj ("CoinGenerator", null, "CoinGenerator").AddComponent<CoinGenerator> ();
		TimerController timerCtrl = Obj ("TimerController", null, "TimerController").AddComponent<TimerController> ();
		LifeController life = Obj ("LifeController", null, "LifeController").AddComponent<LifeController> ();

		GameObject playerObj = Obj ("Player", null, "Player");
		Body (playerObj);
		// The string is joined before Clips splits it; the joining space at the front of the
		// second part keeps "throwing" and "fighting_idle~" apart.
		Clips (playerObj, "gun_idle~ gun_walk~ gun_run~ shooting_gun getting_hit dying idle~ walk~ run~ throwing"
			+ " fighting_idle~ fighting_moving_front~ combo_punch_1 fighting_getting_hit fighting_dying");
		PlayerStatus status = playerObj.AddComponent<PlayerStatus> ();
		status.mGun = Obj ("Gun", playerObj);
		status.mShuriken = Obj ("Shuriken", playerObj);
		// Radius 0.5 centered 0.5 up puts the player's collider bottom at y = 0, and it falls
		// under gravity.
		Player player = Sphere<Player> (playerObj, 0.5f, 0.5f, false, true);
		player.mShadow = Obj ("Shadow", playerObj);
		// The coin effect starts inactive.
		player.mCoinEffect = Obj ("CoinEffect", playerObj, null, false);
		// The lock-on point sits 4 units ahead of the player on local z.
		At (Obj ("LockOnPoint", playerObj), 0, 0, 4);
		// As a child of the player at local (0, 5, -8), the camera moves with the player.
		At (Obj ("Main Camera", playerObj), 0, 5, -8).AddComponent<MainCamera> ();

		GameObject ui = UIRoot ();
		// The top bar is parked at y = OFF, and its disabled slide brings it down to 0; the bottom
		// bar mirrors this from -OFF.
		GameObject top = At (Obj ("UI Top", ui), 0, OFF);
		Slide (top, V (0, OFF), V (0, 0), 0.3f);
		UILabel timer = Label ("Label Timer", top, "Time : 0");
		// The timer label gets two 0.2 second scale tweens, both disabled.
		Tween<TweenScale> (timer.gameObject, 0.2f);
		Tween<TweenScale> (timer.gameObject, 0.2f);
		Label ("Label KillCount", top, "Killed : 0");
		Label ("Label CoinCount", top, "x0");
		// Exactly four hearts are made and stored in order, Heart1 at index 0.
		life.mHearts = new SpriteHeart[4];
		for (int i = 0; i < 4; i++) {
			life.mHearts [i] = Sprite ("Sprite Heart" + (i + 1), top, "heart_on").gameObject.AddComponent<SpriteHeart> ();
		}
		Button ("Button Pause", top, game, "OnPauseBtnClicked");
		GameObject bottom = At (Obj ("UI Bottom", ui), 0, -OFF);
		Slide (bottom, V (0, -OFF), V (0, 0), 0.3f);
		GameObject stick = Sprite ("Joystick", bottom, "stick").gameObject;
		stick.tag = "AnalogJoystick";
		stick.AddComponent<VCAnalogJoystickNgui> ();
		// Built without the Button helper, so it has no UIButtonMessage; the Shell lists it as a
		// button only if a component on it has an OnClick or OnPress method.
		Sprite ("Button Fire", bottom, "btn_fire").gameObject.AddComponent<ButtonFire> ().mPlayer = player;
		// The red damage filter starts inactive.
		player.mDmgFilter = Sprite<UISlicedSprite> ("SlicedSprite DmgFilter", ui, "filter_red", false).gameObject;

		// ロードとカウントダウン
		GameObject open = Obj ("Panel Open", ui);
		// This opening has no receiver and does not play yet.
		Opening ("Sprite (blackout)", open, null, null, false);
		Label ("Label Load", open, "Loading...");
		GameObject items = Obj ("LoadItems", open);
		LoadController load = items.AddComponent<LoadController> ();
		load.mSprCharacter = Sprite ("Sprite Character", items, "load_1");
		load.mSprFukidasi = Sprite ("Sprite Fukidasi", items, "fukidasi_1");
		load.mLocalMeigen = Localized ("Label Meigen", items);
		Sprite ("Sprite Progress", items, "progress").gameObject.AddComponent<Progress> ();
		// Each countdown label reports its finish to the TimerController: FinishedCountReady after
		// 2 seconds and FinishedCountStart after 1.
		Countdown ("Label CountReady", ui, "Ready", 2f, timerCtrl, "FinishedCountReady");
		Countdown ("Label CountStart", ui, "Go!", 1f, timerCtrl, "FinishedCountStart");

		// ポーズ・ゲームオーバー・終了のメニュー
		GameObject msg = Obj ("Panel Msg", ui);
		// The message label slides from y = 640 down to 0 over 0.5 seconds; the tween is kept in
		// mLblAnim and starts disabled.
		gameMenu.mLblAnim = Slide (Label ("Label Msg", msg, "").gameObject, V (0, 640), V (0, 0), 0.5f);
		Sprite<UISlicedSprite> ("SlicedSprite Filter", msg, "filter");
		Button ("Button Help", msg, gameMenu, "OnHelpBtnClicked");
		Button ("Button Play", msg, gameMenu, "OnPlayBtnClicked");
		Button ("Button Return", msg, gameMenu, "OnReturnBtnClicked");
		GameObject okNg = Obj ("OkNgDialog", msg);
		// Only the hide tween has a receiver, so closing the dialog calls OnDialogClosed on the
		// game menu.
		Dialog (okNg, gameMenu, null, "OnDialogClosed");
		Label ("Label OkNgMsg", okNg, "Return to the menu?");
		Button ("Button DlgOk", okNg, gameMenu, "OnDlgOkBtnClicked");
		Button ("Button DlgNg", okNg, gameMenu, "OnDlgNgBtnClicked");
		gameMenu.mMask = Obj ("Mask", ui, null, false);

		HelpController helpCtrl = Obj ("Help", ui, null, false).AddComponent<HelpController> ();
		helpCtrl.mTweenHelp = Help (helpCtrl, HELP);
		// Each help panel gets its own inactive mask here, unlike the single shared mask on the
		// MainMenu.
		helpCtrl.mObjMask = Obj ("Mask Help", ui, null, false);
		gameMenu.mHelpCtrl = helpCtrl;

		HelpCoinController coinHelp = Obj ("HelpCoin", ui, null, false).AddComponent<HelpCoinController> ();
		// The coin help is a second HelpController-style panel with its own text, and the
		// CoinGenerator holds it.
		coinHelp.mTweenHelp = Help (coinHelp, "Zombies drop coins: walk over them. Coins buy new styles in the shop.");
		coinHelp.mObjMask = Obj ("Mask HelpCoin", ui, null, false);
		coins.mHelpCoinCtrl = coinHelp;

		gameMenu.mPnlBlackOut = BlackOut (ui, gameMenu, "finishedBlackOut");
		// This toast is not handed to any controller here; it stays parked off screen with the
		// "Toast" tag.
		Toast (ui);
	}

	static void Countdown (string name, GameObject parent, string text, float duration, Component timer, string call)
	{
		UILabel label = Label (name, parent, text);
		// Alpha starts at 0, so the Shell skips the label until its alpha rises above zero.
		label.color.a = 0f;
		// The position tween carries the callback to the timer, while the alpha tween has no
		// receiver.
		Tween<TweenPosition> (label.gameObject, duration, timer, call);
		Tween<TweenAlpha> (label.gameObject, duration).from = 0f;
	}

	// 地面と壁
	static void MapScene ()
	{
		// A 100 x 1 x 100 box centered at y = -0.5 puts the ground's top face at y = 0.
		BoxCollider ground = Obj ("Ground").AddComponent<BoxCollider> ();
		ground.center = V (0, -0.5f);
		ground.size = V (100, 1, 100);
		for (int i = 0; i < 4; i++) {
			bool x = i < 2;
			// i = 0 and 1 are the x walls at +50.5 and -50.5; i = 2 and 3 are the z walls at the
			// same offsets.
			float side = i % 2 == 0 ? 50.5f : -50.5f;
			GameObject wall = At (Obj ("Wall" + (i + 1)), x ? side : 0, 5, x ? 0 : side);
			// A wall 1 thick centered at 50.5 has its inner face at 50, the ground's edge; the 102
			// length reaches past the corners.
			wall.AddComponent<BoxCollider> ().size = x ? V (1, 10, 102) : V (102, 10, 1);
			wall.AddComponent<Wall> ();
		}
		Obj ("MapController").AddComponent<MapController> ();
	}

	//------------------------------------------------------------
	// Result
	//------------------------------------------------------------
	static void ResultScene ()
	{
		// Result builds its player without the Player tag or a Body component, so the Shell's
		// player line does not report it.
		ResultController result = Obj ("ResultController").AddComponent<ResultController> ();
		GameObject playerObj = Obj ("ResultPlayer");
		Clips (playerObj, "celebrating_1~");
		ResultPlayer rp = playerObj.AddComponent<ResultPlayer> ();
		rp.mPlayerRenderer = Obj ("Body", playerObj).AddComponent<Renderer> ();
		result.mResultPlayer = rp;

		GameObject ui = UIRoot ();
		result.mLblStageName = Label ("Label StageName", ui, "");
		GameObject values = Obj ("Values", ui);
		result.mLblKillCount = Label ("Label KillCount", values, "0");
		result.mLblLiveTime = Label ("Label LiveTime", values, "0");
		result.mLblGetCoin = Label ("Label GetCoin", values, "0");
		result.mObjNowScore = Obj ("NowScore", values);
		result.mLblThisScore = Label ("Label ThisScore", result.mObjNowScore, "0");
		// The score label's color tween is stored in mAnimColor and starts disabled.
		result.mAnimColor = Tween<TweenColor> (result.mLblThisScore.gameObject, 0.5f);
		result.mAnimLbls = new TweenPosition[4];
		// Index i puts the label at y = -60 * i with a slide of 0.5 + 0.5 * i seconds: 0, -60,
		// -120, -180 over 0.5, 1, 1.5 and 2 seconds.
		UILabel[] animated = { result.mLblKillCount, result.mLblLiveTime, result.mLblGetCoin, result.mLblThisScore };
		for (int i = 0; i < animated.Length; i++) {
			// Each label is parked at x = OFF first, so it is hidden until its slide runs.
			At (animated [i].gameObject, OFF, -60 * i);
			result.mAnimLbls [i] = Slide (animated [i].gameObject, V (OFF, -60 * i), V (0, -60 * i), 0.5f + 0.5f * i);
		}

		GameObject high = Obj ("PnlHighScore", ui);
		PnlHighScore pnl = high.AddComponent<PnlHighScore> ();
		// The three magic sprites and the sheet all start inactive.
		pnl.mMagicEffects = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			pnl.mMagicEffects [i] = Sprite ("Sprite Magic" + (i + 1), high, "magic", false).gameObject;
		}
		pnl.mSheet = Sprite ("Sheet HighScore", high, "sheet", false).gameObject;
		Label ("Label NewHighScore", pnl.mSheet, "New High Score!");
		result.mPnlHighScore = pnl;

		// Both buttons start inactive, so the Shell cannot click them until something activates
		// them.
		result.mBtns = new[] {
			Button ("Button Retry", ui, result, "OnRetryBtnClicked", false),
			Button ("Button Return", ui, result, "OnReturnBtnClicked", false)
		};
		result.mGameCenterBtn = Button ("Button GameCenter", ui, result, "OnGameCenterBtnClicked", false);
		SnsTwitterController twitter = Obj ("Twitter", ui).AddComponent<SnsTwitterController> ();
		// The share button starts inactive, like the other result buttons.
		twitter.mBtnShare = Sprite ("Button Share", twitter.gameObject, "btn_twitter", false).gameObject;
		result.mTwitterCtrl = twitter;
		result.mObjMask = Obj ("Mask", ui, null, false);

		// Unlike the other scenes, this opening is created with play = true, so it starts
		// shrinking at once and calls OnFinishedOpen.
		Opening ("Sprite (blackout) Open", Obj ("Panel Open", ui), result, "OnFinishedOpen", true);
		// The blackout calls OnfinishedBlackOut, with that casing, on the ResultController.
		result.mObjBlackOut = BlackOut (ui, result, "OnfinishedBlackOut");
	}
}
