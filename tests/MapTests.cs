/*
 * Drives TourGuide's map chooser and upload form against the shared Sites fixture, checking the
 * page reached, the options listed, the row written to szmapdata and the picture saved under
 * admin. Handles then confirms that no database handle stays open after the request. Each test
 * starts from a new Browser, so each begins with a session of its own.
 */
using Xunit;

[Collection("sites")]
public class MapTests
{
	readonly Sites sites;

	public MapTests(Sites sites) => this.sites = sites;

	/// <summary>
	/// Opens selectorpage and posts the add-map form. Browser.Post always sends Campusmap.gif's
	/// bytes for filaddmap under the given file name, so only the name and map name decide what the
	/// page accepts.
	/// </summary>
	Browser Upload(string name, string file) =>
		new Browser(sites.Url + "TourGuide/").Get("selectorpage.aspx")
			.Post(("mapmode", "optAddMap"), ("txtMapname", name), ("filaddmap", file), ("cmdSubmit", "Upload"));

	[Fact]
	public void ChoosingAMapOpensOptionsOnIt()
	{
		sites.Sql("insert into szmapdata (mapname, mapfile, userid) values ('Elsewhere', 'Campusmap.gif', 'guest')");
		var b = new Browser(sites.Url + "TourGuide/").Get("selectorpage.aspx");
		Assert.Contains("Campus", b.Options("ddmapnames"));
		// Elsewhere belongs to userid guest, so its absence shows the list holds only maps of the
		// session's user.
		Assert.DoesNotContain("Elsewhere", b.Options("ddmapnames"));
		b.Post(("ddmapnames", "6"), ("cmdGo", "Go"));
		Assert.EndsWith("/options.aspx", b.Address);
		Assert.Contains("src=\"admin/Campusmap.gif\"", b.Get("placeedit.aspx").Html);
		Assert.Equal(0, sites.Handles());
	}

	[Fact]
	public void AddingAMapSavesItsPictureAndRow()
	{
		var b = Upload("Harbour", "port.gif");
		Assert.Equal("The file has been uploaded.", b.Text("lblError"));
		Assert.Contains("Harbour", b.Options("ddmapnames"));
		// The stored file name is the map name joined to the upload's name, and the row takes the
		// session's userid, admin.
		Assert.Equal("Harbourport.gif|admin", sites.Sql("select mapfile, userid from szmapdata where mapname = 'Harbour'"));
		Assert.True(File.Exists(Browser.Root("TourGuide/src/admin/Harbourport.gif")));
		Assert.Equal(0, sites.Handles());
	}

	[Fact]
	public void UploadRefusesOtherFilesAndNamesOutsideTheFolder()
	{
		Assert.Equal("Please select a .gif file to upload.", Upload("Plain", "plain.png").Text("lblError"));
		Assert.Equal("Please enter a valid map name.", Upload("../Out", "out.gif").Text("lblError"));
		Assert.False(File.Exists(Browser.Root("TourGuide/src/Outout.gif")));
		Assert.Equal("0", sites.Sql("select count(*) from szmapdata where mapname in ('Plain', '../Out')"));
	}

	[Fact]
	public void OptionsOpenTheEditors()
	{
		Assert.EndsWith("/placeedit.aspx", sites.OnMap(6, "options.aspx").Post(("cmdAddEditPlaces", "Places")).Address);
		Assert.EndsWith("/connectoredit.aspx", sites.OnMap(6, "options.aspx").Post(("cmdaddeditpathways", "Pathways")).Address);
		Assert.EndsWith("/connectororientation.aspx", sites.OnMap(6, "options.aspx").Post(("cmdAddeditpathorientations", "Path orientations")).Address);
	}
}
