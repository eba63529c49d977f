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
/// Jobs 42-46: the developer tools and helpers, added to objects as the editor's Add Component
/// would, and the library calls.
/// </summary>
public class ToolsTests
{
	static string log(Action run)
	{
		TextWriter was = Console.Out;
		StringWriter text = new StringWriter();
		Console.SetOut(text);
		try
		{
			run();
		}
		finally
		{
			Console.SetOut(was);
		}
		return text.ToString();
	}

	static GameObject child(GameObject parent, string name, Vector3 position)
	{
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
		Assert.Equal(1, sound.transform.Find("Slider").GetComponent<UISpriteAnimation>().currentFrame);

		music.GetComponent<UISlider>().value = 0f;
		Assert.Equal(0f, Play.find("AudioPlayer/Music/Bg").GetComponent<AudioSource>().volume);
		Assert.Equal(0, music.transform.Find("Slider").GetComponent<UISpriteAnimation>().currentFrame);
	}

	[Fact]
	public void ExportInfoWritesALevelThatGameReadsBack()
	{
		Play.start("MainMenuUI");
		string was = Directory.GetCurrentDirectory();
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
		try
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
			Player.Frame();

			// Read back with Game's own calls (Game.cs:515-527, 599-614, 664-686).
			List<JsonData> scene = JsonMapper.ToObject<List<JsonData>>(File.ReadAllText("Assets/Resources/Data/Scene/Scene3_5.txt"));
			Assert.Equal(2, scene.Count);
			Assert.Equal("Road1_1", (string)scene[1]["name"]);
			Assert.Equal(100f, (float)(double)scene[1]["z"]);
			JsonData tree = JsonMapper.ToObject<List<JsonData>>(File.ReadAllText("Assets/Resources/Data/Ornament/Ornament3_5.txt"))[0];
			Assert.Equal(new[] { 5f, 1f, 30f, 0f, 90f, 0f }, new[] { "x", "y", "z", "aX", "aY", "aZ" }.Select(k => (float)(double)tree[k]));
			JsonData prop = JsonMapper.ToObject<List<JsonData>>(File.ReadAllText("Assets/Resources/Data/Prop/Props3_5.txt"))[0];
			Assert.Equal("Sugar", (string)prop["name"]);
			Assert.Equal(2, (int)prop["id"]);
			Assert.Equal(new[] { 150f, 0f, 1f, 50f, 0f, 0f, 0f, 1f, 1f, 1f }, new[] { "triDis", "x", "y", "z", "aX", "aY", "aZ", "sX", "sY", "sZ" }.Select(k => (float)(double)prop[k]));
		}
		finally
		{
			Directory.SetCurrentDirectory(was);
			Directory.Delete(dir, true);
		}
	}
}
