/*
 * Fetches place records from a web service as pipe-separated text and stores them either in a
 * DataSet table or in the Places table of a database. GetBoundedPlaces builds a bounding-box query
 * and FindPlaces builds a name search; both hand the URL to FillFromUrl or InsertFromUrl. The
 * reply's first line names the fields, and each later line, up to a blank line or the end of the
 * stream, holds one record whose values match the fields by position. Every public method logs any
 * exception and rethrows it unchanged.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Net;
using System.IO;
using System.Text;
using System.Globalization;
using CSPocketTerra;

namespace CaldaTec.BackCountryNavigator.NControl
{
  public class PlaceGrabber
  {
    /// <summary>
    /// The private constructor means the class is used only through its static methods.
    /// </summary>
    private PlaceGrabber()
    {
    }

    public static void GetBoundedPlaces(DataSet ds, string tablename,
      Double minlon, Double maxlon, Double minlat, Double maxlat)
    {
      try 
      {
        // Coordinates are appended with a decimal point whatever the current culture.
        string url = "http://www.places.example/software/placefinder/places.php?query=box"
          + "&minlon=" + minlon.ToString(CultureInfo.InvariantCulture) + "&maxlon=" + maxlon.ToString(CultureInfo.InvariantCulture)
          + "&minlat=" + minlat.ToString(CultureInfo.InvariantCulture) + "&maxlat=" + maxlat.ToString(CultureInfo.InvariantCulture);

        FillFromUrl(ds,tablename,url);
      }
      catch (Exception eCaught)
      {
        Logger.E(typeof (PlaceGrabber), "Getting places: ",eCaught);
        throw;
      }
    }
    public static void GetBoundedPlaces(DbConnection conn, string tablename,
      Double minlon, Double maxlon, Double minlat, Double maxlat)
    {
      try 
      {
        string url = "http://www.places.example/software/placefinder/places.php?query=box"
          + "&minlon=" + minlon.ToString(CultureInfo.InvariantCulture) + "&maxlon=" + maxlon.ToString(CultureInfo.InvariantCulture)
          + "&minlat=" + minlat.ToString(CultureInfo.InvariantCulture) + "&maxlat=" + maxlat.ToString(CultureInfo.InvariantCulture);

        // Unlike the DataSet overload, this one inserts the records straight into the Places table
        // through InsertFromUrl.
        InsertFromUrl(conn, tablename, url);
      }
      catch (Exception eCaught)
      {
        Logger.E(typeof (PlaceGrabber), "Getting places: ", eCaught);
        throw;
      }
    }
    public static void FindPlaces(DataSet ds, string tablename, 
      string statecode, string name)
    {
      try 
      {
        // Keeps only letters and digits, turns spaces into %20 and drops every other character, so
        // "St. Mary's Lake" is sent as St%20Marys%20Lake.
        StringBuilder sb = new StringBuilder("");
        foreach (char c in name)
        {
          if (char.IsLetterOrDigit(c))
          {
            sb.Append(c);
          }
          else if (c == ' ')
          {
            sb.Append("%20");
          }
        }
        // statecode is appended without any filtering.
        string url = "http://www.places.example/software/placefinder/places.php?query=find"
          + "&state=" + statecode + "&name=" + sb.ToString();

        FillFromUrl(ds,tablename,url);
      }
      catch (Exception eCaught)
      {
        Logger.E(typeof (PlaceGrabber), "Finding places: ",eCaught);
        throw;
      }
    }
    protected static void FillFromUrl(DataSet ds, string tablename, string url)
    {
      WebRequest resource = WebRequest.Create(url);
      HttpWebResponse response = null;
      try 
      {
          response = (HttpWebResponse)resource.GetResponse();
      } 
      catch ( WebException we) 
      {
        Logger.E(typeof(PlaceGrabber),"PlaceGrabber.FillFromUrl " + we.Status.ToString(),we);
        // With no response at all, such as a connection failure, the exception is rethrown. With
        // an error response, such as an HTTP error status, the body is still read and parsed
        // below.
        if( we.Response == null)
        {
          throw;
        }
        // Attempt to obtain the Response
        response=(HttpWebResponse) we.Response;
        Logger.E(typeof(PlaceGrabber),"Status Code: " + response.StatusCode,we);
      }
      
      if (response != null)
      {
        try
        {
          StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
          string fieldlisttext = reader.ReadLine();
          
          // Header fields must equal column names of the target table, since each value is stored
          // under newRow[fieldlist[i]].
          string[] fieldlist = fieldlisttext.Split('|');

          // The table must already exist in the DataSet with those columns. New rows are appended
          // and existing rows are kept.
          DataTable newTable = ds.Tables[tablename];
          bool not_done = true;
          while (not_done)
          {
            string text = reader.ReadLine();
            // A blank line ends the data just as the end of the stream does, so any lines after it
            // are ignored.
            if ((text == null) | (text == string.Empty))
            {
              not_done = false;
            }
            else
            {
              string [] result = text.Split('|');
              DataRow newRow = newTable.NewRow();
              for (int i=0;i<fieldlist.Length;i++)
              {
                newRow[fieldlist[i]] = Convert.ChangeType(result[i], newTable.Columns[fieldlist[i]].DataType, CultureInfo.InvariantCulture);
              }
              newTable.Rows.Add(newRow);
            }
          }
          response.Close();
        }
        catch (Exception eCaught)
        {
          Logger.E(typeof (PlaceGrabber), "Reading from reader",eCaught);
          throw;
        }
        finally 
        {
          response.Close();
        }
      }
    }
    protected static void InsertFromUrl(DbConnection conn, string tablename, string url)
    {
      WebRequest resource = WebRequest.Create(url);
      HttpWebResponse response = null;
      try 
      {
        response = (HttpWebResponse)resource.GetResponse();
      } 
      catch ( WebException we) 
      {
        Logger.E(typeof(PlaceGrabber),"PlaceGrabber.FillFromUrl " + we.Status.ToString(),we);
        if( we.Response == null)
        {
          throw;
        }
        // Attempt to obtain the Response
        response=(HttpWebResponse) we.Response;
        Logger.E(typeof(PlaceGrabber),"Status Code: " + response.StatusCode,we);
      }
      
      if (response != null)
      {
        try
        {
          StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
          string fieldlisttext = reader.ReadLine();
          
          string[] fieldlist = fieldlisttext.Split('|');

          // All inserts run in one transaction that is committed only after the whole reply is
          // read. If reading or inserting throws, the transaction is disposed without a commit and
          // the rows are not kept.
          using (DbTransaction trans = conn.BeginTransaction())
          {
            using (DbCommand dbcmd = conn.CreateCommand())
            {
              // INSERT OR IGNORE makes SQLite skip a row that would break a uniqueness constraint,
              // so fetching an overlapping area again adds only the new places.
              dbcmd.CommandText = "INSERT OR IGNORE INTO Places (PlaceID,NM,TF,County,Quadname,State,X1,Y1,X2,Y2,EL) VALUES (@PlaceID,@NM,@TF,@County,@Quadname,@State,@X1,@Y1,@X2,@Y2,@EL)";
              // One parameter is created per header field, named @ plus the field name, so the
              // header must use the names that appear in the INSERT text.
              foreach (string fieldname in fieldlist)
              {
                DbParameter fieldparam = dbcmd.CreateParameter();
                fieldparam.ParameterName = "@" + fieldname;
                dbcmd.Parameters.Add(fieldparam);
              }
              bool not_done = true;
              while (not_done)
              {
                string text = reader.ReadLine();
                if ((text == null) | (text == string.Empty))
                {
                  not_done = false;
                }
                else
                {
                  string [] result = text.Split('|');
                  for (int i=0;i<fieldlist.Length;i++)
                  {
                    dbcmd.Parameters["@" + fieldlist[i]].Value = result[i];
                  }
                  dbcmd.ExecuteNonQuery();
                }
              }
              response.Close();
              trans.Commit();
            }
          }
        }
        catch (Exception eCaught)
        {
          Logger.E(typeof (PlaceGrabber), "Reading from reader",eCaught);
          throw;
        }
        finally 
        {
          // Closes the response on every path, even though it was already closed on success.
          if (response != null) response.Close();
        }
      }
    }
  }
}
