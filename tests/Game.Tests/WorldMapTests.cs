using UnityEngine;
using Xunit;

public class WorldMapTests
{
    const string Map = "WorldMapUIRoot/Camera/Map/Panel/Anchor/";

    static GameRun OpenMap(GameRun run = null)
    {
        run = run ?? new GameRun();
        if (run.Find("MainMenuUIRoot") == null && run.Find("AreaUIRoot") == null)
            run.Boot();
        run.Click(run.Find("AreaUIRoot") != null ? "AreaUIRoot/Camera/MapButton" : "MainMenuUIRoot/Camera/MapButton");
        run.RunUntil(() => run.Find(Map + "Description") != null && run.Text(Map + "Description") != null);
        return run;
    }

    static Vector3 Marker(GameRun run)
    {
        return run.Find(Map + "Player").transform.localPosition;
    }

    [Fact]
    public void OpenDescribesTheFirstAreaAndGreysTheLockedOneWhichIgnoresTaps()
    {
        using (GameRun run = OpenMap())
        {
            Assert.StartsWith("Forest:", run.Text(Map + "Description"));
            Assert.Equal(-200f, Marker(run).x);
            Assert.Equal(new Color(0.35f, 0.35f, 0.35f, 1f), run.Find(Map + "MapItem/Volcano").GetComponent<UISprite>().color);
            Assert.Equal(Color.white, run.Find(Map + "MapItem/Harbor").GetComponent<UISprite>().color);

            run.Click(Map + "MapItem/Volcano");
            Assert.StartsWith("Forest:", run.Text(Map + "Description"));
            Assert.Equal(-200f, Marker(run).x);
        }
    }

    [Fact]
    public void TapMovesTheMarkerAndEnterOpensTheAreaThenTheMapReopensThere()
    {
        using (GameRun run = OpenMap())
        {
            run.Click(Map + "MapItem/Harbor");
            Assert.StartsWith("Harbor:", run.Text(Map + "Description"));
            run.Run(1f);
            Assert.Equal(new Vector3(120, -40, -1), Marker(run));

            run.Click(Map + "EnterButton");
            Assert.NotNull(run.Find("AreaUIRoot"));
            Assert.Null(run.Find("WorldMapUIRoot"));
            Assert.Equal(3, PlayerPrefs.GetInt("WorldMap_RegionId"));
            Assert.Equal("Harbor", NvPlayerManager.getInstance().mCurrentArea);

            OpenMap(run);
            Assert.StartsWith("Harbor:", run.Text(Map + "Description"));
            Assert.Equal(120f, Marker(run).x);
        }
    }

    [Fact]
    public void BackClosesTheMap()
    {
        using (GameRun run = OpenMap())
        {
            run.Click(Map + "BackButton");
            Assert.Null(run.Find("WorldMapUIRoot"));
            Assert.NotNull(run.Find("MainMenuUIRoot"));
        }
    }
}
