/*
 * Tests developer tools and helper components by adding them to new objects and stepping the
 * player with Player.Frame or Player.Wait. Console text is captured with Play.output, and tests
 * that export level files run inside a temporary working folder. Further tests cover slider-driven
 * volume, AnimNum digit layout, animation helpers, and library calls for device info, performance
 * level and score. Every test starts from the main menu scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using MobileEngine.Native;
using MobileEngine.Utils;
using UnityEngine;
using Xunit;

/// <summary>
/// The developer tools and helpers, added to objects as the editor's Add Component
/// would, and the library calls.
/// </summary>
public class ToolsTests
{
	static GameObject child(GameObject parent, string name, Vector3 position)
	{
		// The child is moved to an absolute world position and returned so the caller can keep
		// setting it up.
		GameObject go = parent.transform.Find(name).gameObject;
		go.transform.position = position;
		return go;
	}

	[Fact]
	public void BarSlidersSetSoundOrMusicVolumeAndShowMutedAtZero()
	{
		Play.start("MainMenuUI");
		GameObject sound = new GameObject("SoundBar");
		sound.AddComponent<UISlider>();
		GameObject music = new GameObject("MusicBar");
		music.AddComponent<UISlider>();
		new Bar("sound", sound.transform);
		new Bar("music", music.transform);

		sound.GetComponent<UISlider>().value = 0.5f;
		Assert.Equal(0.5f, Play.find("AudioPlayer/Sound/Click").GetComponent<AudioSource>().volume);
		Assert.Equal(1f, Play.find("AudioPlayer/Music/Bg").GetComponent<AudioSource>().volume);
		// Half volume sets only the sound sources and leaves music at 1; the slider's sprite
		// animation shows frame 1, and frame 0 at zero, the muted look.
		Assert.Equal(1, sound.transform.Find("Slider").GetComponent<UISpriteAnimation>().currentFrame);

		music.GetComponent<UISlider>().value = 0f;
		Assert.Equal(0f, Play.find("AudioPlayer/Music/Bg").GetComponent<AudioSource>().volume);
		Assert.Equal(0, music.transform.Find("Slider").GetComponent<UISpriteAnimation>().currentFrame);
	}

	/// <summary>
	/// ExportInfo writes under the working folder, so its tests run in a scratch one.
	/// </summary>
	static void inScratchFolder(Action run)
	{
		// The previous folder is restored and the scratch one deleted in finally, so a failed
		// assertion does not leave the process in the temporary folder.
		string was = Directory.GetCurrentDirectory();
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
		try
		{
			run();
		}
		finally
		{
			Directory.SetCurrentDirectory(was);
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void ExportInfoWritesALevelThatGameReadsBack()
	{
		Play.start("MainMenuUI");
		inScratchFolder(() =>
		{
			GameObject level = new GameObject("3_5");
			GameObject roads = level.transform.Find("Roads").gameObject;
			child(roads, "Start-0", Vector3.zero);
			child(roads, "Road1_1-1", new Vector3(0f, 0f, 100.4f));
			GameObject trees = level.transform.Find("Trees").gameObject;
			child(trees, "Tree-1", new Vector3(5f, 1f, 30f)).transform.eulerAngles = new Vector3(0f, 90f, 0f);
			GameObject props = level.transform.Find("Props").gameObject;
			child(props, "Sugar-1", new Vector3(0f, 1f, 50f)).AddComponent<Item>().id = 2;
			roads.AddComponent<ExportInfo>();
			trees.AddComponent<ExportInfo>().type = ExportInfo.Type.ORNAMENT;
			props.AddComponent<ExportInfo>().type = ExportInfo.Type.PROP;
			// One frame lets each ExportInfo write its file under the scratch folder.
			Player.Frame();

			// Read back with the calls Game's level loading makes.
			List<JsonData> scene = JsonMapper.ToObject<List<JsonData>>(File.ReadAllText("Assets/Resources/Data/Scene/Scene3_5.txt"));
			Assert.Equal(2, scene.Count);
			Assert.Equal("Road1_1", (string)scene[1]["name"]);
			// Road1_1 placed at z 100.4 is read back as 100, and the name keeps only the part
			// before the dash.
			Assert.Equal(100f, (float)(double)scene[1]["z"]);
			JsonData tree = JsonMapper.ToObject<List<JsonData>>(File.ReadAllText("Assets/Resources/Data/Ornament/Ornament3_5.txt"))[0];
			Assert.Equal(new[] { 5f, 1f, 30f, 0f, 90f, 0f }, new[] { "x", "y", "z", "aX", "aY", "aZ" }.Select(k => (float)(double)tree[k]));
			JsonData prop = JsonMapper.ToObject<List<JsonData>>(File.ReadAllText("Assets/Resources/Data/Prop/Props3_5.txt"))[0];
			Assert.Equal("Sugar", (string)prop["name"]);
			Assert.Equal(2, (int)prop["id"]);
			// The prop also carries a triDis of 150 and its scale, all 1.
			Assert.Equal(new[] { 150f, 0f, 1f, 50f, 0f, 0f, 0f, 1f, 1f, 1f }, new[] { "triDis", "x", "y", "z", "aX", "aY", "aZ", "sX", "sY", "sZ" }.Select(k => (float)(double)prop[k]));
		});
	}

	[Fact]
	public void DebugToolsRunOnTheObjectTheyAreAddedTo()
	{
		Play.start("MainMenuUI");
		GameObject tools = new GameObject("Tools");
		tools.transform.Find("Coin");
		tools.transform.Find("Box/Coin");
		tools.AddComponent<ObjCount>().objName = "Coin";
		// ObjCount logs how many objects named Coin are under its object, here the two looked up
		// above.
		Assert.Contains("Coin.count: 2", Play.output(Player.Frame));

		Test test = tools.AddComponent<Test>();
		test.enabled = true;
		string text = Play.output(Player.Frame);
		Assert.Contains("TotalSeconds.TimeStamp: ", text);
		Assert.Contains("Reverse: ", text);
		// Test logs its time and string checks in one frame and then switches itself off.
		Assert.False(test.enabled);

		// Held over the Left button (GUI y 250..300 from the top), the car moves 0.2 a frame.
		GameObject car = new GameObject("Car");
		tools.AddComponent<KeyTest>();
		Player.Frame();
		// Input's mouse y counts from the bottom, so Screen.height - 275 is GUI y 275, inside the
		// Left button. Two held frames at 0.2 each move the car to x -0.4.
		Input.SetMousePosition(new Vector3(50f, Screen.height - 275f, 0f));
		Input.SetMouseButton(0, true);
		Player.Frame();
		Player.Frame();
		Input.SetMouseButton(0, false);
		Player.Frame();
		Assert.Equal(-0.4f, car.transform.position.x, 4);

		UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		UIFont font = new GameObject("Font").AddComponent<UIFont>();
		GameObject ui = new GameObject("UI");
		UISprite sprite = ui.transform.Find("Icon").gameObject.AddComponent<UISprite>();
		sprite.depth = 1;
		UILabel label = ui.transform.Find("Panel/Title").gameObject.AddComponent<UILabel>();
		UpdateUISprite update = tools.AddComponent<UpdateUISprite>();
		update.root = ui.transform;
		update.atlas = atlas;
		update.font = font;
		update.depthAdd = 10;
		Player.Frame();
		Assert.Same(atlas, sprite.atlas);
		// depthAdd is added to each widget's depth: the sprite's 1 becomes 11 and the label's 0
		// becomes 10.
		Assert.Equal(11, sprite.depth);
		Assert.Same(font, label.font);
		Assert.Equal(10, label.depth);

		// The menu's own Escape handler is switched off, so only the Toast can quit.
		Player.SceneObjects().First(g => g.name == "MainMenu").SetActive(false);
		tools.AddComponent<Toast>();
		Input.SetMouseButton(0, true);
		Player.Frame();
		Input.SetMouseButton(0, false);
		Player.Frame();
		// A mouse click does not quit; only Escape does, and it quits at once.
		Assert.False(Player.QuitRequested);
		Input.SetKey(KeyCode.Escape, true);
		Player.Frame();
		Input.SetKey(KeyCode.Escape, false);
		Assert.True(Player.QuitRequested);
	}

	/// <summary>
	/// An AnimNum over a digit template of ten frames, each 30 px wide, so a digit is 8.25 half-wide.
	/// </summary>
	static AnimNum digits(AnimNum.ALIGN_TYPE align)
	{
		GameObject number = new GameObject("Number");
		Transform template = number.transform.Find("Num");
		template.gameObject.AddComponent<UISprite>();
		template.gameObject.AddComponent<UISpriteAnimation>();
		AnimNum anim = number.AddComponent<AnimNum>();
		anim.NumTrans = template;
		anim.AlignType = align;
		return anim;
	}

	static string shown(AnimNum anim, out float[] xs)
	{
		// xs gets the children's x positions in ascending order, and the string joins their sprite
		// names from left to right, so a number reads as it is drawn.
		List<Transform> nums = anim.transform.Cast<Transform>().ToList();
		xs = nums.Select(t => t.localPosition.x).OrderBy(x => x).ToArray();
		return string.Concat(nums.OrderBy(t => t.localPosition.x).Select(t => t.GetComponent<UISprite>().spriteName));
	}

	[Fact]
	public void VisualHelpersDoWhatTheirCommentsSay()
	{
		Play.start("MainMenuUI");
		float[] xs;
		AnimNum number = digits(AnimNum.ALIGN_TYPE.LEFT);
		number.setNum(1204);
		Assert.Equal("1204", shown(number, out xs));
		number.setNum(37);
		// Shrinking from four digits to two needs a frame before only two digit objects remain.
		Player.Frame();
		Assert.Equal("37", shown(number, out xs));

		GameObject turn = new GameObject("Turn");
		turn.AddComponent<AutoRotate>();
		turn.AddComponent<UIAutoRotate>().rotateCircle = true;
		Player.Wait(1f);
		// After one second AutoRotate has turned y to 30 degrees, and UIAutoRotate with
		// rotateCircle has turned z.
		Assert.Equal(30f, turn.transform.eulerAngles.y, 1);
		Assert.True(turn.transform.eulerAngles.z > 0f);

		GameObject balloon = new GameObject("Balloon");
		AutoBalloonScale scale = balloon.AddComponent<AutoBalloonScale>();
		scale.MinScale = Vector3.one;
		scale.MaxScale = Vector3.one * 2f;
		Player.Wait(0.3f);
		Assert.InRange(balloon.transform.localScale.x, 1.5f, 2f);

		GameObject water = new GameObject("Water");
		water.AddComponent<UVAnim>();
		Player.Wait(1f);
		Material mat = water.GetComponent<Renderer>().material;
		Vector2 offset = mat.GetTextureOffset("_MainTex");
		Assert.Equal(new Vector2(0.25f, 0.25f), mat.mainTextureScale);
		// The texture is split 4 by 4 and advances 5 frames a second: at Time.time 1.0, offset.x =
		// floor(5)/4 = 1.25 and offset.y = -floor(1.25)/4 = -0.25.
		Assert.Equal(Mathf.Floor(Time.time * 5f) / 4f, offset.x);
		Assert.Equal(-Mathf.Floor(offset.x) / 4f, offset.y);

		GameObject ground = new GameObject("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		GameObject shadow = new GameObject("Shadow");
		shadow.transform.position = new Vector3(1f, 10f, 1f);
		shadow.AddComponent<CalcShadow>();
		Player.Frame();
		// Started at y 10 over the ground box, the shadow ends at y 2.5 after one frame.
		Assert.Equal(2.5f, shadow.transform.position.y, 4);

		GameObject clip = new GameObject("Clip");
		clip.AddComponent<MeshCarClip>();
		Player.Frame();
		Mesh mesh = clip.GetComponent<MeshFilter>().mesh;
		// The clip mesh has 71 vertices; its first triangle is 66, 0, 1, and the last six indices
		// are 70, 0, 66, 0, 0, 0.
		Assert.Equal(71, mesh.vertices.Length);
		Assert.Equal(new[] { 66, 0, 1 }, mesh.triangles.Take(3));
		Assert.Equal(new[] { 70, 0, 66, 0, 0, 0 }, mesh.triangles.Skip(213));

		foreach (bool show in new[] { true, false })
		{
			Global.showPrice = show;
			GameObject price = new GameObject("Price");
			price.AddComponent<CanShowPrice>();
			Player.Frame();
			// showPrice picks which child is active; the label reads "1.0" either way. It is set
			// back to true afterwards because it is static.
			Assert.Equal(show, price.transform.Find("ShowPrice").gameObject.activeSelf);
			Assert.Equal(!show, price.transform.Find("HidePrice").gameObject.activeSelf);
			Assert.Equal("1.0", price.GetComponent<UILabel>().text);
		}
		Global.showPrice = true;

		GameObject orna = new GameObject("Orna");
		orna.transform.Find("Object002").gameObject.AddComponent<MeshRenderer>().size = new Vector3(1f, 1f, 8f);
		orna.transform.Find("Tree").localPosition = new Vector3(3f, 0f, 0f);
		orna.AddComponent<Ornament>();
		Player.Frame();
		// An 8-deep Object002 puts both it and the Tree at z -4, half its depth back, and the
		// Tree's x offset of 3 is cleared.
		Assert.Equal(new Vector3(0f, 0f, -4f), orna.transform.Find("Tree").localPosition);
		Assert.Equal(new Vector3(0f, 0f, -4f), orna.transform.Find("Object002").localPosition);
	}

	[Fact]
	public void LibraryCallsGiveTheirStatedResults()
	{
		Play.start("MainMenuUI");
		Assert.False(DeviceInfo.isAndroidDevice);
		Assert.False(DeviceInfo.isIPad);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, DeviceInfo.uniqueId);

		// Escape is down this frame, but the Back key counts only on Android.
		Input.SetKey(KeyCode.Escape, true);
		Player.Frame();
		Assert.True(Input.GetKeyDown(KeyCode.Escape));
		Assert.False(DeviceHelper.isBackKeyPressed);
		Input.SetKey(KeyCode.Escape, false);

		Global.PF_LV = -1;
		Global.CheckPerformanceLevel();
		// From -1, a multi-core machine ends at PL_HIGH and any result stays within
		// PL_LOW..PL_HIGH; a level set beforehand to PL_LOW is left unchanged.
		Assert.Equal(SystemInfo.processorCount > 1 ? Global.PL_HIGH : Global.PF_LV, Global.PF_LV);
		Assert.InRange(Global.PF_LV, Global.PL_LOW, Global.PL_HIGH);
		Global.PF_LV = Global.PL_LOW;
		Global.CheckPerformanceLevel();
		Assert.Equal(Global.PL_LOW, Global.PF_LV);

		Global.score = 0;
		Global.updateScore(30);
		// The score never drops below zero: 30 minus 50 leaves 0, not -20, and adding 7 then gives
		// 7.
		Global.updateScore(-50);
		Assert.Equal(0, Global.score);
		Global.updateScore(7);
		Assert.Equal(7, Global.score);
	}

	[Fact]
	public void ExportInfoKeepsTheNameBeforeTheFirstDash()
	{
		Play.start("MainMenuUI");
		inScratchFolder(() =>
		{
			GameObject roads = new GameObject("0_1").transform.Find("Roads").gameObject;
			foreach (string name in new[] { "Road2_1-3", "Bridge-1-2", "End" })
				roads.transform.Find(name);
			roads.AddComponent<ExportInfo>();
			// The name is cut at the first dash, so "Bridge-1-2" becomes "Bridge"; "End" has no
			// dash, is logged as not split and kept whole.
			Assert.Contains("End, is not split", Play.output(Player.Frame));
			List<JsonData> scene = JsonMapper.ToObject<List<JsonData>>(File.ReadAllText("Assets/Resources/Data/Scene/Scene0_1.txt"));
			Assert.Equal(new[] { "Road2_1", "Bridge", "End" }, scene.Select(d => (string)d["name"]));
		});
	}

	[Fact]
	public void UpdateUISpriteReportsTheFirstUnassignedFieldAndChangesNothing()
	{
		Play.start("MainMenuUI");
		GameObject ui = new GameObject("UI");
		UISprite sprite = ui.transform.Find("Icon").gameObject.AddComponent<UISprite>();
		UpdateUISprite update = new GameObject("Tools").AddComponent<UpdateUISprite>();
		update.depthAdd = 5;
		// Missing fields are reported one at a time in the order root, atlas, font, and the
		// component is re-enabled before each retry; no sprite is changed meanwhile.
		Assert.Contains("Error: must assigned exist root", Play.output(Player.Frame));
		update.root = ui.transform;
		update.enabled = true;
		Assert.Contains("Error: must assigned UIAtlas first", Play.output(Player.Frame));
		update.atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		update.enabled = true;
		Assert.Contains("Error: must assigned UIFont first", Play.output(Player.Frame));
		Assert.Null(sprite.atlas);
		Assert.Equal(0, sprite.depth);
	}

	[Fact]
	public void AnimNumLaysDigitsOutByItsAlignment()
	{
		Play.start("MainMenuUI");
		float[] xs;
		AnimNum left = digits(AnimNum.ALIGN_TYPE.LEFT);
		left.setNum(123);
		Assert.Equal("123", shown(left, out xs));
		// Digits sit 16.5 apart, twice the 8.25 half-width. Left starts at 0, right ends at 0, and
		// center is symmetric about 0: four digits sit at ±8.25 and ±24.75.
		Assert.Equal(new[] { 0f, 16.5f, 33f }, xs);
		AnimNum right = digits(AnimNum.ALIGN_TYPE.RIGHT);
		right.setNum(123);
		Assert.Equal("123", shown(right, out xs));
		Assert.Equal(new[] { -33f, -16.5f, 0f }, xs);
		AnimNum center = digits(AnimNum.ALIGN_TYPE.CENTER);
		center.setNum(123);
		Assert.Equal("123", shown(center, out xs));
		Assert.Equal(new[] { -16.5f, 0f, 16.5f }, xs);
		center.setNum(1234);
		Assert.Equal("1234", shown(center, out xs));
		Assert.Equal(new[] { -24.75f, -8.25f, 8.25f, 24.75f }, xs);
		center.setNum(-5);
		// A negative number is not shown; curNum still returns 1234.
		Assert.Equal(1234, center.curNum());
	}
}
