/*
 * Exercises placeedit on a fresh map holding Beta (category 1) and then Alpha (category 2). The
 * page opens on Alpha, though Alpha was added second. The tests add, edit and cancel rows of
 * szNodes, step between them and fill the coordinates by clicking the map image.
 */
using Xunit;

[Collection("sites")]
public class PlaceTests
{
	readonly Sites sites;

	public PlaceTests(Sites sites) => this.sites = sites;

	// placeedit on a map of its own with two places.
	(Browser, int) Editor()
	{
		int map = sites.AddMap("Places");
		sites.AddNode(map, "Beta");
		sites.AddNode(map, "Alpha", 2);
		return (sites.OnMap(map, "placeedit.aspx"), map);
	}

	[Fact]
	public void AddedPlaceIsInsertedAndShown()
	{
		var (b, map) = Editor();
		Assert.Equal("Alpha", b.Value("txtPlaceName"));
		// The selected category 2 is Alpha's nodetype, shown in ddCAtegory.
		Assert.Contains("<option selected=\"selected\" value=\"2\">", b.Html);
		b.Post(("cmdAdd", "Add")).Post(("txtPlaceName", "Gamma"), ("txtPlaceDescription", "new"), ("txtXCood", "7"), ("txtYCood", "9"), ("ddCAtegory", "2"), ("cmdUpdate", "Update"));
		Assert.Equal("Gamma", b.Value("txtPlaceName"));
		Assert.Equal("Gamma|new|7|9|2", sites.Sql($"select NodeName, NodeDescription, nodex, nodey, nodetype from szNodes where mapid = {map} and NodeName = 'Gamma'"));
		Assert.Equal("Gamma", b.Post(("cmdMoveLast", "Last")).Value("txtPlaceName"));
		// Empty coordinate boxes must be saved as NULL, which quote() shows, and shown back as
		// empty boxes.
		b.Post(("cmdAdd", "Add")).Post(("txtPlaceName", "Delta"), ("txtXCood", ""), ("txtYCood", ""), ("cmdUpdate", "Update"));
		Assert.Equal(("Delta", ""), (b.Value("txtPlaceName"), b.Value("txtXCood")));
		Assert.Equal("NULL|NULL", sites.Sql($"select quote(nodex), quote(nodey) from szNodes where mapid = {map} and NodeName = 'Delta'"));
		Assert.Equal(0, sites.Handles());
	}

	[Fact]
	public void EditUpdatesTheRowShown()
	{
		var (b, map) = Editor();
		b.Post(("cmdMoveNext", "Next")).Post(("cmdEdit", "Edit")).Post(("txtPlaceDescription", "changed"), ("cmdUpdate", "Update"));
		Assert.Equal("Beta|changed", sites.Sql($"select NodeName, NodeDescription from szNodes where mapid = {map} and NodeDescription = 'changed'"));
		Assert.Equal("changed", b.Post(("cmdEdit", "Edit")).Post(("txtPlaceDescription", "dropped"), ("cmdCancel", "Cancel")).Value("txtPlaceDescription"));
	}

	[Fact]
	public void MovingStopsAtEitherEnd()
	{
		var (b, _) = Editor();
		// Previous on the first place and a second Next past the last leave the current place
		// where it is.
		Assert.Equal("Alpha", b.Post(("cmdMovePrevious", "Previous")).Value("txtPlaceName"));
		Assert.Equal("Beta", b.Post(("cmdMoveNext", "Next")).Post(("cmdMoveNext", "Next")).Value("txtPlaceName"));
		Assert.Equal("Alpha", b.Post(("cmdMovePrevious", "Previous")).Value("txtPlaceName"));
		Assert.Equal("Beta", b.Post(("cmdMoveLast", "Last")).Value("txtPlaceName"));
		Assert.Equal("Alpha", b.Post(("cmdMoveFirst", "First")).Value("txtPlaceName"));
	}

	[Fact]
	public void MapClickFillsTheCoordinates()
	{
		var (b, _) = Editor();
		// A click on the image posts its position, which the page copies into the two coordinate
		// boxes.
		b.Post(("imgMap.x", "33"), ("imgMap.y", "44"));
		Assert.Equal(("33", "44"), (b.Value("txtXCood"), b.Value("txtYCood")));
	}
}
