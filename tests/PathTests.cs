/*
 * Exercises connectoredit on a fresh map with places North and South, a both-ways path First Way
 * and a one-way path Second Way. Each test reads the form through Browser and checks szPaths with
 * Sites.Sql. They cover add, edit and cancel, the points clicked for a path and moving to the last
 * path.
 */
using Xunit;

[Collection("sites")]
public class PathTests
{
	readonly Sites sites;

	public PathTests(Sites sites) => this.sites = sites;

	// connectoredit on a map of its own with two places and two paths between them.
	(Browser, int) Editor()
	{
		int map = sites.AddMap("Paths");
		int a = sites.AddNode(map, "North"), b = sites.AddNode(map, "South");
		sites.AddPath(map, "First Way", a, b, bothways: 1);
		sites.AddPath(map, "Second Way", b, a);
		return (sites.OnMap(map, "connectoredit.aspx"), map);
	}

	[Fact]
	public void AddedPathIsInsertedWithItsClickedPoints()
	{
		var (b, map) = Editor();
		Assert.Equal(("First Way", "checked"), (b.Value("txtConnectorName"), b.Html.Contains("name=\"chkBothways\" checked") ? "checked" : ""));
		// The coordinate list pairs the stored xcoods and ycoods item by item, so '1 ,2 ' and ' 3,
		// 4' give the points 1,3 and 2,4.
		Assert.Equal(new[] { "1  ,  3", "2  ,  4" }, b.Options("lstConnectorCood"));
		// Update with no point saves nothing and stays in add mode.
		b.Post(("cmdPathAdd", "Add")).Post(("cmdPathUpdate", "Update"));
		Assert.Equal("2", sites.Sql($"select count(*) from szPaths where mapid = {map}"));
		// imgMap.x and imgMap.y are what a click on the image button posts; in add mode each click
		// appends one point.
		b.Post(("imgMap.x", "5"), ("imgMap.y", "6")).Post(("imgMap.x", "7"), ("imgMap.y", "8"));
		// A null value leaves chkBothways out of the post, just as an unticked box sends nothing.
		b.Post(("txtConnectorName", "Third Way"), ("txtConnectorDescription", "new"), ("txtConnectorWeight", "4"), ("chkAccessible", "on"), ("chkBothways", null), ("cmdPathUpdate", "Update"));
		Assert.Equal("Third Way", b.Value("txtConnectorName"));
		// The clicks (5,6) and (7,8) are stored split by axis, the x values in xcoods and the y
		// values in ycoods.
		Assert.Equal("new|4|1|0|5 ,7 | 6, 8", sites.Sql($"select pathdesc, pathweight, isaccessible, isbothways, xcoods, ycoods from szPaths where mapid = {map} and pathname = 'Third Way'"));
		b.Post(("cmdPathEdit", "Edit")).Post(("txtConnectorWeight", "1"), ("cmdPathUpdate", "Update"));
		Assert.Equal("1", sites.Sql($"select pathweight from szPaths where mapid = {map} and pathname = 'Third Way'"));
		Assert.Equal(0, sites.Handles());
	}

	[Fact]
	public void EditUpdatesTheRow()
	{
		var (b, map) = Editor();
		b.Post(("cmdPathEdit", "Edit")).Post(("txtConnectorWeight", "9"), ("chkBothways", null), ("cmdPathUpdate", "Update"));
		Assert.Equal("9|0", sites.Sql($"select pathweight, isbothways from szPaths where mapid = {map} and pathname = 'First Way'"));
	}

	[Fact]
	public void PointsAreAddedOnlyWhileEditingAndMoveUpAndDown()
	{
		var (b, _) = Editor();
		b.Post(("imgMap.x", "5"), ("imgMap.y", "6"));
		Assert.Equal(2, b.Options("lstConnectorCood").Length);
		b.Post(("cmdPathEdit", "Edit")).Post(("imgMap.x", "5"), ("imgMap.y", "6"));
		// Up moves the selected point one place toward the start of the list and Down moves it
		// back, leaving the clicked point last.
		Assert.Equal(new[] { "2  ,  4", "1  ,  3", "5 , 6" }, b.Post(("lstConnectorCood", "2  ,  4"), ("cmdMoveUP", "Up")).Options("lstConnectorCood"));
		Assert.Equal(new[] { "1  ,  3", "2  ,  4", "5 , 6" }, b.Post(("lstConnectorCood", "2  ,  4"), ("cmdDown", "Down")).Options("lstConnectorCood"));
	}

	[Fact]
	public void CancelAndLastAct()
	{
		var (b, _) = Editor();
		Assert.Equal("Second Way", b.Post(("cmdPathMoveLast", "Last")).Value("txtConnectorName"));
		b.Post(("cmdPathEdit", "Edit")).Post(("txtConnectorName", "dropped"), ("cmdPathCancel", "Cancel"));
		Assert.Equal("Second Way", b.Value("txtConnectorName"));
	}
}
