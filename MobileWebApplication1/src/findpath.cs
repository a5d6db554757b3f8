using System;
using System.Data.Odbc;
using System.IO;
using System.Web.Configuration;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;

namespace MobileWebApplication1
{
	/// <summary>
	/// Summary description for findpath.
	/// </summary>
	public class findpath
	{

		/// <summary>
		/// ds holds the szpaths rows and ds2 the sznodes rows with the search's working columns.
		/// Use one instance per search, as getPathString fills both sets every time it runs.
		/// </summary>
		DataSet ds;
		DataSet ds2;
		OdbcConnection myConn;
		OdbcDataAdapter da;
		OdbcCommand cmd;
		string strConn;
		/// <summary>
		/// nodefrom, nodeto and mapid must be set before getPathString; nodefrom and nodeto are
		/// nodeid values from sznodes.
		/// </summary>
		public int nodefrom;
		public int nodeto;
		public int mapid;
		
		int nodeindex; //stores the index of the destination node found by the last search
		StreamWriter sw;


		/// <summary>
		/// Fills the data in ds of this class for szpaths table i.e. path table
		/// </summary>
		private void fillDataforConnector()
		{
			strConn = WebConfigurationManager.AppSettings["tg"];
			myConn = new OdbcConnection(strConn);

			myConn.Open();

			OdbcCommand cmd = new OdbcCommand();
			cmd.Connection = myConn;
			cmd.CommandType = CommandType.Text;
			// Rows come grouped by nodefrom and, within a node, lightest path first, so
			// getConnectedNodes lists neighbours in ascending pathweight. Reversed rows added by
			// modifydatasetfortwoways are appended after these and keep no such order.
			cmd.CommandText = "Select pathid , nodefrom , nodeto ,pathname ,pathweight,isaccessible,isbothways, xcoods, ycoods,pathdesc from szpaths where mapid = " + mapid.ToString()+"order by nodefrom, pathweight,nodeto";
			da = new OdbcDataAdapter(cmd);
			da.Fill(ds);
			myConn.Close();
		}

		/// <summary>
		/// Fills the data for ds2 for sznodes table i.e. nodes table.
		/// </summary>
		private void fillDataforNodes()
		{
			strConn = WebConfigurationManager.AppSettings["tg"];
			myConn = new OdbcConnection(strConn);

			myConn.Open();

			OdbcCommand cmd = new OdbcCommand();
			cmd.Connection = myConn;
			cmd.CommandType = CommandType.Text;
			// visited, weight, prevnode and pathid are per-search working values, not stored
			// columns. The start weight 100000.0 matches the ceiling in getNodeofMinWeight, and a
			// prevnode of 0 ends the walk back in getPathString only while no node has nodeid 0.
			cmd.CommandText = "Select nodeid,visited=0, weight=100000.0, prevnode=0,nodename,nodedescription,pathid=0,nodex, nodey from sznodes where mapid = " + mapid.ToString()+ " order by nodeid";
			da = new OdbcDataAdapter(cmd);
			da.Fill(ds2);
			myConn.Close();
		}

		public findpath()
		{
			ds = new DataSet();
			ds2 = new DataSet();

		}

		/// <summary>
		/// returns a search path string in format start from node1 follow path1 - path1 description go node2 , so on....
		/// </summary>
		/// <returns></returns>
		public string getPathString()
		{
			fillDataforConnector();
			fillDataforNodes();

			// Must run after fillDataforConnector and before the search, or paths marked both ways
			// could only be followed from nodefrom to nodeto.
			modifydatasetfortwoways();
			nodeindex = ApplyShortestPathAlgorithm();
			// -1 means the walk stopped without reaching nodeto.
			if(nodeindex == -1)
				return "Path does not exist in database.";
			else
			{
				return getPathString(nodeindex);
			}

				}

		/// <summary>
		/// Saves a copy of the map picture in mapfile to newfile as a GIF, with the route that the
		/// last getPathString found drawn along the points of its paths; with no route, the copy is
		/// saved as the map was.
		/// </summary>
		/// <param name="mapfile"></param>
		/// <param name="newfile"></param>
		public void drawPathinFile(string mapfile, string newfile)
		{
			System.Drawing.Image img = System.Drawing.Image.FromFile(mapfile);
			// GDI+ cannot draw on an indexed GIF, so the drawing goes on a new bitmap.
			Bitmap bmap = new Bitmap(img);
			img.Dispose();
			Graphics g = Graphics.FromImage(bmap);
			Pen pen = new Pen(Color.Red, 3);
			DataTable nodedt = ds2.Tables[0];
			int index = nodeindex;
			// From the destination back along prevnode; each node's pathid is the path by which it
			// was reached, and the start node's pathid 0 names none.
			while(index != -1)
			{
				DataRow nodedr = nodedt.Rows[index];
				foreach(DataRow pathdr in ds.Tables[0].Rows)
				{
					if(pathdr["pathid"].ToString() == nodedr["pathid"].ToString())
					{
						string[] xcoods = pathdr["xcoods"].ToString().Split(',');
						string[] ycoods = pathdr["ycoods"].ToString().Split(',');
						Point[] points = new Point[xcoods.Length];
						for(int i=0;i<xcoods.Length;i++)
							points[i] = new Point(int.Parse(xcoods[i]), int.Parse(ycoods[i]));
						if(points.Length > 1)
							g.DrawLines(pen, points);
						break;
					}
				}
				index = getPrevNodeIndex(int.Parse(nodedr["prevnode"].ToString()));
			}
			g.Dispose();
			bmap.Save(newfile, ImageFormat.Gif);
			bmap.Dispose();
		}

		/// <summary>
		/// Duplicate rows with the connected from and to interchanged as both ways can be traversed
		/// </summary>
		private void modifydatasetfortwoways()
		{
			int rowcount,i;
			DataTable dt = ds.Tables[0];
			rowcount = dt.Rows.Count;
			// rowcount is read once so the rows appended below are not reversed again, which would
			// never end.
			for(i =0; i<rowcount;i++)
			{
				DataRow dr = dt.Rows[i];
				if(dr["isbothways"].ToString() == "1")
				{
					// The copy keeps pathid, so both directions of a path find the same name and
					// description in getPathDetails. Positions 1 and 2 are nodefrom and nodeto in
					// the select order.
					object[] obarr = dr.ItemArray;
					obarr[1] = dr["nodeto"];
					obarr[2] = dr["nodefrom"];
					dt.Rows.Add(obarr);
				}

			}
		}

		/// <summary>
		/// This method is the main method for implementing the shortest path alogorithm so that
		/// The path that is required can be seen and searched from amongst the node structure
		/// in the database
		/// </summary>
		/// <returns></returns>
		private int ApplyShortestPathAlgorithm()
		{
			// Walks from nodefrom: each pass marks the current node visited, rates its unvisited
			// neighbours, then moves to the lightest one and records where it came from. m caps
			// the passes at the number of path rows, so the loop always ends. Returns the ds2 row
			// index of nodeto, or -1.
			int i, j, k;
			int m=0;
			int tempindex;
			float weightAddup=0;
			float testWeight=0;
			DataTable dt = ds.Tables[0];
			DataTable dt2 = ds2.Tables[0];

			//initialise the start node and set its values to be 0
			k=nodefrom;
			// Start node gets weight 0 and pathid 0; that pathid is what the first orientation
			// lookup in getPathString uses as pathone.
			SetWeightInAlgoDS(nodefrom,0.0f,0,0.0f);

			//start algorithm
			while(m < dt.Rows.Count && k != nodeto)
			{
				// Marked before its neighbours are rated so a path leading back to k cannot
				// overwrite its weight.
				SetVisited(k);

				//Get all connected nodes to that node.
				string connectedNodes = getConnectedNodes(k);
				if(connectedNodes == "")
					return -1;
				string[] connectedNodesArr = connectedNodes.Split(',');
				for(i=0;i<connectedNodesArr.Length;i++)
				{
					string[] tempstrarr = connectedNodesArr[i].Split('-');
					//for each node update weight
					SetWeightInAlgoDS(int.Parse(tempstrarr[0]),float.Parse(tempstrarr[1]), int.Parse(tempstrarr[2]),weightAddup);
				}

				//get node of minimum weight
				int nodeminweight = getNodeofMinWeight(connectedNodesArr,ref testWeight);
				//find the index of next node 
				tempindex = getIndexOfNode(nodeminweight);
				// Running total of the chosen hops. Example: hops of 5 and then 3 give 5 then 8,
				// so neighbours rated on the next pass get their path weight plus 8.
				weightAddup += testWeight;
				DataRow dr2 = dt2.Rows[tempindex];
				// The prevnode set below is the only link getPathString follows back to the start.
				j = int.Parse(dr2["nodeid"].ToString());
				//set prevnode to be k for jth node
				if(int.Parse(dr2["visited"].ToString()) == 0)
					dr2["prevnode"]=k;

				if(nodeto == j)
					return tempindex ;
				k = j;
				m++;
			}
			return -1;
		}

		/// <summary>
		/// function sets the visited flag to the nodeid in ds based on the node id passed. set to 1;
		/// </summary>
		/// <param name="nodeid"></param>
		/// <returns></returns>
		private int SetVisited(int nodeid)
		{
			int i;
			DataTable algodt = ds2.Tables[0];
			DataRow algodr;
			for(i=0;i<algodt.Rows.Count;i++)
			{
				algodr = algodt.Rows[i];
				if(algodr["nodeid"].ToString() == nodeid.ToString())
				{
					algodr["visited"] = 1;
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// nodeid is used to sets the weight on the algorithm data set
		/// </summary>
		/// <param name="nodeid"></param>
		/// <param name="weight"></param>
		/// <param name="pathid"></param>
		/// <returns></returns>
		private int SetWeightInAlgoDS(int nodeid, float weight, int pathid, float addon)
		{
			// Changes only the first unvisited row with this nodeid, replacing its weight without
			// comparing it to the old one; visited rows keep theirs. Example: weight 3 with addon
			// 5 stores 8. pathid records the path the node was last reached by.
			int i;
			DataTable algodt = ds2.Tables[0];
			DataRow algodr;
			for(i=0;i<algodt.Rows.Count;i++)
			{
				algodr = algodt.Rows[i];
				if(int.Parse(algodr["visited"].ToString()) == 0 && algodr["nodeid"].ToString() == nodeid.ToString())
				{
					algodr["weight"] = weight + addon;
					algodr["pathid"] = pathid;
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// This function returns the array of connected Nodes with their weight in the format node1-weight1-path1,node2-weight2-path2, ....
		/// from the node id passed to the function
		/// </summary>
		/// <param name="nodeid"></param>
		/// <returns></returns>
		private string getConnectedNodes(int nodeid)
		{
			// With no path row leaving nodeid, s stays empty and "" is returned.
			string s="";
			int i;
			DataTable algodt = ds.Tables[0];
			DataRow algodr;
			for(i=0;i<algodt.Rows.Count;i++)
			{
				algodr = algodt.Rows[i];
				if(int.Parse(algodr["nodefrom"].ToString()) == nodeid)
				{
					// Entry format is nodeto-pathweight-pathid, e.g. "7-2.5-12"; callers split on
					// ',' and then '-'.
					s = s + algodr["nodeto"].ToString() + "-" + algodr["pathweight"].ToString() + "-" + algodr["pathid"].ToString() + ",";
				}
				

			}
			//To get rid of last "," from the string s;
			s = s.TrimEnd(',');
			
			return s;
		}

		/// <summary>
		/// This function returns the index of the datatable ds2 for the node requested
		/// on the basis of the node id as a parameter
		/// </summary>
		/// <param name="nodeid"></param>
		/// <returns></returns>
		private int getIndexOfNode(int nodeid)
		{
			int i;
			DataTable algodt = ds2.Tables[0];
			DataRow algodr;
			for( i=0;i<algodt.Rows.Count;i++)
			{
				algodr = algodt.Rows[i];
				if(int.Parse(algodr["nodeid"].ToString()) == nodeid)
					return i;

			}
			return -1;
		}

		/// <summary>
		/// get the index of ds2 for the previous node id thats passed
		/// </summary>
		/// <param name="prevnodeid"></param>
		/// <returns></returns>
		private int getPrevNodeIndex(int prevnodeid)
		{
			int i;
			DataTable algodt = ds2.Tables[0];
			DataRow algodr;
			for( i=0;i<algodt.Rows.Count;i++)
			{
				algodr = algodt.Rows[i];
				if(int.Parse(algodr["nodeid"].ToString()) == prevnodeid)
					return i;

			}
			return -1;
		}

		/// <summary>
		/// This function returns the node id of the unvisited node that has the minimum weight
		/// from the string array passed to this method. minimum weight is taken by reference
		/// </summary>
		/// <param name="arr"></param>
		/// <param name="weight"></param>
		/// <returns></returns>
		private int getNodeofMinWeight(string[] arr , ref float weight)
		{
			int i;
			int retindex=-1;
			float min;
			string[] temparr = new string[1];
			DataTable nodedt = ds2.Tables[0];
			min =100000.0f;
			for(i=0;i<arr.Length;i++)
			{
				temparr = arr[i].Split('-');
				// Compares raw path weights from arr, not the accumulated weights in ds2. Strict <
				// keeps the first of equal weights, and a weight of 100000 or more is never
				// chosen.
				if(float.Parse(temparr[1]) < min)
				{
					DataRow dr = nodedt.Rows[ getIndexOfNode(int.Parse(temparr[0]))];
					if(int.Parse(dr["visited"].ToString()) == 0 ) //not visited
					{
						retindex = i;
						min = float.Parse(temparr[1]);
						//if this node is the destination node
						if(int.Parse(temparr[0]) == this.nodeto)
						{
							// The destination returns at once as soon as it is the lightest
							// unvisited neighbour seen so far, even if lighter ones follow.
							weight = min;
							return int.Parse(temparr[0]);
						}
						

					}
				}

			}
			if(retindex != -1)
				temparr = arr[retindex].Split('-');
			weight = min;
			return int.Parse(temparr[0]);
		}

		/// <summary>
		/// This is the main algorithm that gets the path from the end node going back to the start node through
		/// the structure of nodes and paths set in the database
		/// </summary>
		/// <param name="nodeindex"></param>
		/// <returns></returns>
		private string getPathString(int nodeindex)
		{
			DataTable nodedt = ds2.Tables[0];
			DataRow nodedr = nodedt.Rows[nodeindex];
			DataRow prevnodedr;
			
			string path="";
			string strans="";
			int prevnodeindex;
			// Builds the text backwards from nodeindex along prevnode, prepending each step so it
			// reads start to end. Each step is the turn between the previous node's path and this
			// node's path, then this node's path details and name.
			int currentnode = int.Parse(nodedr["nodeid"].ToString());
			while(true)
			{
				nodedr = nodedt.Rows[nodeindex];
				prevnodeindex = getPrevNodeIndex(int.Parse(nodedr["prevnode"].ToString()));
				// The start node's prevnode stays 0 from the select, which matches no row and ends
				// the walk.
				if(prevnodeindex == -1)
				{
					nodedr = nodedt.Rows[getIndexOfNode(nodefrom)];
					strans = "Start from "+ nodedr["nodename"].ToString() + " follow " + strans;
					break;
				}
				nodedr = nodedt.Rows[nodeindex];
				prevnodedr = nodedt.Rows[prevnodeindex];
				
				// Orientation is "" when no szpathorientation row exists, leaving a bare " - ".
				path = getPathOrientation(int.Parse(prevnodedr["pathid"].ToString()), int.Parse(nodedr["pathid"].ToString())) + " - " ;
				nodedr = nodedt.Rows[nodeindex];
				path = path +" "+  getPathDetails(int.Parse(nodedr["pathid"].ToString())) + " go to  " + nodedr["nodename"] + " ";

				strans = path + strans;
				nodeindex = prevnodeindex;


			}
			return strans;
		}

		/// <summary>
		/// This function returns the path name and its description based on the path id
		/// </summary>
		/// <param name="pathid"></param>
		/// <returns></returns>
		private string getPathDetails(int pathid)
		{
			DataTable algodt = ds.Tables[0];
			DataRow algodr =algodt.Rows[0];
			string s="";

			for(int i=0;i < algodt.Rows.Count;i++)
			{
				algodr = algodt.Rows[i];
				// Both directions share a pathid, so the first match is enough. Returns "" when no
				// row has it.
				if(int.Parse(algodr["pathid"].ToString())== pathid)
				{
					s = algodr["pathname"].ToString() +" - "+ algodr["pathdesc"].ToString();
					if(int.Parse(algodr["isaccessible"].ToString()) ==1)
						s = s+" (accessible)";
					return s;
				}
			}
			return s;
		}
		
		/// <summary>
		/// This function gets the orientation of the path. which means from the two paths passed to 
		/// this function it determines wheter the second path is to the left of the first path.
		/// this info is stored in the database
		/// </summary>
		/// <param name="pathfrom"></param>
		/// <param name="pathto"></param>
		/// <returns></returns>
		private string getPathOrientation(int pathfrom, int pathto)
		{
			string strsql="select orientation from szpathorientation where pathone="+pathfrom.ToString() +" and pathtwo = "+pathto.ToString();
			string strconn;
			DataSet ds;
			DataTable dt;
			DataRow dr;
			strconn = WebConfigurationManager.AppSettings["tg"];
			OdbcConnection myconn = new OdbcConnection(strconn);

			myconn.Open();
			ds= new DataSet();
			OdbcCommand cmd = new OdbcCommand();
			cmd.Connection = myconn;
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = strsql;
			OdbcDataAdapter da = new OdbcDataAdapter(cmd);
			da.Fill(ds);
			myconn.Close();

			dt = ds.Tables[0];
			
			// The turn is stored per ordered pair, so (a,b) and (b,a) are separate rows; no row
			// gives "".
			if(dt.Rows.Count == 0)
				return "";
			dr = dt.Rows[0];

			return dr[0].ToString();
		}
	}
}
