/*
 * Wraps the shared local SQLite database under the persistent data path. It creates or rebuilds
 * the schema, stores scene records with their click counts, and keeps user-to-brand rows. Static
 * helpers open a fresh connection for each call, run one command and close it, and report failure
 * as false or null instead of throwing. Instance members share the connection opened in the
 * constructor: a caller creates an instance, runs its checks and writes on that one connection,
 * then closes SqlConn. CreateAllSceneDataBase has to run first, because the queries assume the
 * scenelist, userbrand and dbversion tables exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Mono.Data.Sqlite;
using System.IO;
using UnityEngine;

public class DataHelper {
    //基础工程数据库链接
    public static string Strcn = "data source=" + GlobalClass.persistentDataPath + "/Data/Data.db";
    /// <summary>
    /// Each instance gets its own connection, which the constructor opens and every instance method
    /// uses. Within this class only SetBrandAndIsInvitecode closes it, so any other code that
    /// creates an instance has to close SqlConn itself.
    /// </summary>
    public SqliteConnection SqlConn = new SqliteConnection(Strcn);

    public DataHelper()
    {
        // Opening here makes an instance ready for ExecuteNonQueryInit and the existence checks
        // straight after construction; a failure to open throws out of the constructor.
        SqlConn.Open();
    }

    #region 数据库操作方法集合
    /// <summary>
    /// 执行基础工程 新增、修改或删除 操作
    /// </summary>
    /// <param name="strsq">详细执行命令</param>
    /// <returns></returns>
    public static bool ExecuteNonQuery(string strsq)
    {
        // Passes an empty parameter array so that one private overload serves both plain and
        // parameterized statements.
        return ExecuteNonQuery(strsq, new SqliteParameter[0]);
    }
    /// <summary>
    /// Runs one statement on its own short-lived connection. It returns true whenever no exception
    /// occurs, even if no row matched, and false on any failure such as a bad statement or an
    /// unreachable file. The exception itself is discarded.
    /// </summary>
    private static bool ExecuteNonQuery(string strsq, params SqliteParameter[] parameters)
    {
        SqliteConnection SqlConn = new SqliteConnection(Strcn);

        try
        {
            SqlConn.Open();
            SqliteCommand cmd = new SqliteCommand(strsq, SqlConn);
            cmd.Parameters.AddRange(parameters);
            cmd.ExecuteNonQuery();
            SqlConn.Close();

            return true;
        }
        catch
        {
            // The connection is also closed on the failure path, because the catch swallows the
            // exception.
            SqlConn.Close();
            return false;
        }
    }
    /// <summary>
    /// 执行基础工程 查询操作
    /// </summary>
    /// <param name="sql">执行sql的查询命令</param>
    /// <returns></returns>
    public static DataTable SelectDataBase(string sql)
    {
        // Same empty-array forwarding as the non-query wrapper above.
        return SelectDataBase(sql, new SqliteParameter[0]);
    }
    /// <summary>
    /// Copies a reader's full result into a DataTable: it adds columns under the reader's column
    /// names, then copies each row's values by position. A query with no matches gives a table with
    /// columns and zero rows. Any failure gives null, so a caller that reads Rows directly throws
    /// instead.
    /// </summary>
    private static DataTable SelectDataBase(string sql, params SqliteParameter[] parameters)
    {
        SqliteConnection SqlConn = new SqliteConnection(Strcn);

        try
        {
            SqlConn.Open();
            SqliteCommand sqlcmd = new SqliteCommand(sql, SqlConn);
            sqlcmd.Parameters.AddRange(parameters);
            SqliteDataReader dataReader = sqlcmd.ExecuteReader();
            DataTable dt = new DataTable();
            for (int i = 0; i < dataReader.FieldCount; ++i)
            {
                dt.Columns.Add(dataReader.GetName(i));
            }
            while (dataReader.Read())
            {
                DataRow dataRow = dt.NewRow();
                for (int i = 0; i < dataReader.FieldCount; i++)
                {
                    dataRow[i] = dataReader.GetValue(i);
                }
                dt.Rows.Add(dataRow);
            }

            sqlcmd.Dispose();
            dataReader.Close();
            SqlConn.Close(); 
           
            // Clears the connection pool for this connection string after closing, on the success
            // path and the failure path alike.
            SqliteConnection.ClearPool(SqlConn);
            return dt;
        }
        catch
        {
                        
            SqlConn.Close();
            SqliteConnection.ClearPool(SqlConn);
            return null;
        }
    }
    /// <summary>
    /// 判断场景所属空间风格
    /// </summary>
    /// <param name="SceneNumber">场景编号</param>
    /// <returns></returns>
    public static string GetSceneStyle(string SceneNumber)
    {
        string sql = "select space_style from scenelist where scene_number=@scene_number";
        DataTable dt = DataHelper.SelectDataBase(sql, new SqliteParameter("@scene_number", SceneNumber));
        // Needs exactly one matching scene; zero rows or several rows give an empty string. A
        // failed query returns a null table, and this line then throws.
        if (dt.Rows.Count == 1)
        {
            string styleId = dt.Rows[0][0].ToString();
            //如果场景空间风格不为空
            if (styleId != string.Empty)
            {
                string style_name = string.Empty;
                // The scene type nodes are loaded lazily, the first time they are needed.
                if (GlobalClass.SceneTypeNodes == null)
                {
                    GlobalClass.GetSceneType();
                }
                // Style nodes are those with parentid "1". The loop does not stop at the first
                // match, so if several nodes share the id, the last one wins. For styleId "5" and
                // a node with id "5" and parentid "1", that node's name is returned; no match
                // leaves the result empty.
                foreach (System.Xml.XmlNode node in GlobalClass.SceneTypeNodes)
                {
                    if (node.Attributes["id"].Value == styleId && node.Attributes["parentid"].Value == "1")
                    {
                        style_name = node.Attributes["name"].Value;
                    }
                }
                return style_name;
            }
            else
                return string.Empty;
        }
        else
            return string.Empty;
    }
    /// <summary>
    /// 删除本地数据库中 场景
    /// </summary>
    /// <returns></returns>
    public static bool DeleteAllScene()
    {
        string sql = "delete from scenelist";
        // Removes every row but keeps the table, so later inserts need no schema step.
        return ExecuteNonQuery(sql);
    }
    /// <summary>
    /// 更新场景播放量
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static bool AddSceneClick(string  ID)
    {
        // Increments inside SQL, so no separate read is needed. An unknown id changes no row and
        // still returns true.
        string sql = "update scenelist set scene_clicksum=scene_clicksum+1 where id=@id";
        return ExecuteNonQuery(sql, new SqliteParameter("@id", ID));
    }
    /// <summary>
    /// 获取本地播放量
    /// </summary>
    /// <returns></returns>
    public static DataTable GetSceneClick()
    {
        // Returns every scene's id together with its count, or null if the query fails.
        string sql = "select id,scene_clicksum from scenelist";
        return SelectDataBase(sql);
    }
    /// <summary>
    /// 根据场景编号查找场景
    /// </summary>
    /// <param name="text">编号</param>
    /// <param name="sort">排序</param>
    /// <returns></returns>
    public static DataTable SelectSceneByText(string text,string sort)
    {
        // Only the fixed column names chosen here reach the ORDER BY text. Any sort value other
        // than "Area" or "Popularity" falls back to id, and results are always in descending
        // order.
        string sortname = "id";
        switch (sort)
        {
            case "Area":
                sortname = "scene_area";
                break;
            case "Popularity":
                sortname = "scene_clicksum";
                break;
        }
        // The parameter sits between '%' wildcards, so a scene matches when its number contains
        // the text anywhere. An empty text matches every row.
        string sql = "select * from scenelist where scene_number like '%' || @text || '%' order by " + sortname + " desc";
        return SelectDataBase(sql, new SqliteParameter("@text", text));
    }
    /// <summary>
    /// 根据空间类型，风格，空间类型 查询场景
    /// </summary>
    /// <param name="function_space"></param>
    /// <param name="space_style"></param>
    /// <param name="product_cate"></param>
    /// <param name="Is720">是否全景标识</param>
    /// <returns></returns>
    public static DataTable SelectSceneByTypeAndStyle(string function_space, string space_style, string product_cate,bool Is720,string Sort)
    {
        // Builds the where clause piece by piece. The first active filter starts it with "where",
        // later ones add "and", and a filter passed as "all" is skipped together with its
        // parameter. For "2", "all", "4" and Is720 true, the clause filters on function_space,
        // then product_cate, then scene_istour='1'. With every filter off it stays empty and all
        // scenes are returned.
        string wheresql = string.Empty;
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        //空间类型
        if (function_space != "all")
        {
            // Each fragment ends with a space, so the next fragment can be appended directly.
            wheresql += "where function_space like '%' || @function_space || '%' ";
            parameters.Add(new SqliteParameter("@function_space", function_space));
        }
        //空间风格
        if (space_style != "all")
        {
            // Style is compared for equality, unlike the substring matching used for space type
            // and category.
            if (wheresql != string.Empty)
            {
                wheresql += "and space_style=@space_style ";
            }
            else
            {
                wheresql += "where space_style=@space_style ";
            }
            parameters.Add(new SqliteParameter("@space_style", space_style));
        }
        //商品品类
        if (product_cate != "all")
        {
            if (wheresql != string.Empty)
            {
                wheresql += "and product_cate like '%' || @product_cate || '%' ";
            }
            else
            {
                wheresql += "where product_cate like '%' || @product_cate || '%' ";
            }
            parameters.Add(new SqliteParameter("@product_cate", product_cate));
        }
        //是否全景
        if (Is720)
        {
            if (wheresql == string.Empty)
            {
                // Assigning is the same as appending here because the clause is empty. This
                // fragment has no trailing space, and the leading space of " order by" covers
                // that.
                wheresql = "where scene_istour='1'";
            }
            else
            {
                wheresql += "and scene_istour='1'";
            }
        }
        string sortname = "id";
        switch (Sort)
        {
            case "Area":
                sortname = "scene_area";
                break;
            case "Popularity":
                sortname = "scene_clicksum";
                break;
        }
        string sql = "select * from scenelist " + wheresql + " order by " + sortname + " desc";
        // The list holds only the parameters whose placeholders made it into the clause, so the
        // two always agree.
        return SelectDataBase(sql, parameters.ToArray());
    }
    /// <summary>
    /// 查找场景
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static DataTable SelectSceneBySceneId(string id)
    {
        string sql = "select * from scenelist where id=@id";
        return SelectDataBase(sql, new SqliteParameter("@id", id));
    }
    /// <summary>
    /// 根据编号查找场景
    /// </summary>
    /// <param name="Number"></param>
    /// <returns></returns>
    public static DataTable SelectSceneBySceneNumber(string Number)
    {
        string sql = "select * from scenelist where scene_number=@scene_number";
        return SelectDataBase(sql, new SqliteParameter("@scene_number", Number));
    }
    /// <summary>
    /// 根据场景编号 得到场景所属空格和风格
    /// </summary>
    /// <param name="SceneNumber"></param>
    /// <returns></returns>
    public static string[] GetSceneStyleAndType(string SceneNumber)
    {
        string sql = "select space_style,function_space from scenelist where scene_number=@scene_number";
        DataTable dt = DataHelper.SelectDataBase(sql, new SqliteParameter("@scene_number", SceneNumber));
        // Both slots start null and stay null when the scene is not found or no node matches. Slot
        // 0 receives the style name and slot 1 the type name.
        string[] names = new string[2];
        if (dt.Rows.Count == 1)
        {
            string styleId = dt.Rows[0][0].ToString();
            //得到功能类型
            string typeId = dt.Rows[0][1].ToString().Split(',')[0];            
            if (GlobalClass.SceneTypeNodes == null)
            {
                GlobalClass.GetSceneType();
            }
            foreach (System.Xml.XmlNode node in GlobalClass.SceneTypeNodes)
            {
                //判断风格
                if (node.Attributes["id"].Value == styleId && node.Attributes["parentid"].Value == "1")
                {
                    names[0] = node.Attributes["name"].Value;
                }
                //判断类型
                if (node.Attributes["id"].Value == typeId && node.Attributes["parentid"].Value == "0")
                {
                    names[1] = node.Attributes["name"].Value;
                }
                // Stops scanning once both names are found. Style nodes have parentid "1" and type
                // nodes have "0", so one node can fill at most one slot.
                if (!string.IsNullOrEmpty(names[0]) && !string.IsNullOrEmpty(names[1])) break;
            }

        }
        return names;
    }
    /// <summary>
    /// 通过用户名，判断用户名是否存在
    /// </summary>
    /// <param name="UserName"></param>
    /// <returns></returns>
    public static bool SelectUserByName(string UserName)
    {
        // Existence means the reader yields at least one row, so duplicate user names still count
        // as a single hit. Unlike the helpers above, this has no catch, so errors from opening or
        // querying reach the caller.
        string sql = "select id from userbrand where user_name=@user_name";
        SqliteConnection SqlConn = new SqliteConnection(Strcn);
        SqlConn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, SqlConn);
        cmd.Parameters.Add(new SqliteParameter("@user_name", UserName));
        SqliteDataReader sdr = cmd.ExecuteReader();
        bool Exists = sdr.Read();
        sdr.Close();
        cmd.Dispose();
        if (Exists)
        {
            SqlConn.Close();
            return true;
        }
        else
        {
            SqlConn.Close();
            return false;
        }
    }
    /// <summary>
    /// 获取用户品牌
    /// </summary>
    /// <param name="User_Name"></param>
    /// <returns></returns>
    public static string GetBrand(string User_Name)
    {
        // The existence check runs first on its own connection so that Rows[0] is present in the
        // second query. An absent user gets an empty string and no further query.
        if (SelectUserByName(User_Name))
        {
            string sql = "select brand_id from userbrand where user_name=@user_name";
            DataTable data = SelectDataBase(sql, new SqliteParameter("@user_name", User_Name));
            return data.Rows[0][0].ToString();
        }
        return string.Empty;
    }

    public static string GetExptime(string User_Name)
    {
        if (SelectUserByName(User_Name))
        {
            string sql = "select exptime from userbrand where user_name=@user_name";
            // Wrapped so that a null table or a missing row gives an empty string instead of
            // throwing.
            try
            {
                DataTable data = SelectDataBase(sql, new SqliteParameter("@user_name", User_Name));
                return data.Rows[0][0].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
        return string.Empty;
    }

    public static string GetPermissions(string User_Name)
    {
        // Same two-step pattern as GetBrand, reading the permissions column.
        if (SelectUserByName(User_Name))
        {
            string sql = "select permissions from userbrand where user_name=@user_name";
            DataTable data = SelectDataBase(sql, new SqliteParameter("@user_name", User_Name));
            return data.Rows[0][0].ToString();
        }
        return string.Empty;
    }

    public static string GetRole(string User_Name)
    {
        // Same two-step pattern as GetBrand, reading the role column.
        if (SelectUserByName(User_Name))
        {
            string sql = "select role from userbrand where user_name=@user_name";
            DataTable data = SelectDataBase(sql, new SqliteParameter("@user_name", User_Name));
            return data.Rows[0][0].ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// 写入用户品牌和有无邀请码字段
    /// </summary>
    /// <param name="User_Name"></param>
    /// <param name="Brand_Id"></param>
    /// <returns></returns>
    public static bool SetBrandAndIsInvitecode(string User_Name, string Brand_Id, string Permissions,string Exptime,string Role)
    {
        // Works as an upsert keyed on user_name: it defaults to an insert and switches to an
        // update when the user already has a row. Both statements use the same five named
        // parameters, so one parameter set serves either one.
        string sql = "insert into userbrand (user_name,brand_id,permissions,exptime,role) values (@user_name,@brand_id,@permissions,@exptime,@role)";

        // The check and the write run on this instance's connection, which is closed before
        // returning whatever the write's outcome.
        DataHelper sq = new DataHelper();
        if (sq.ExistsUser_Name(User_Name))
        {
            sql = "update userbrand set brand_id=@brand_id,permissions=@permissions,exptime=@exptime,role=@role where user_name=@user_name";
        }
        // Logs the statement text with its placeholders, not the bound values.
        UnityEngine.Debug.Log(sql);

        bool result = sq.ExecuteNonQueryInit(sql,
            new SqliteParameter("@user_name", User_Name),
            new SqliteParameter("@brand_id", Brand_Id),
            new SqliteParameter("@permissions", Permissions),
            new SqliteParameter("@exptime", Exptime),
            new SqliteParameter("@role", Role));
        sq.SqlConn.Close();
        return result;

    }
    #endregion

    /// <summary>
    /// 创建/更新所有场景数据表
    /// </summary>
    public static void CreateAllSceneDataBase()
    {
        // Written into dbversion when the database is created and compared on every later run.
        // Changing it makes the next run drop and recreate all three tables, which erases stored
        // scenes and user rows.
        string version = "1.5";
        //场景数据表
        string SceneTable = "DROP TABLE IF EXISTS [scenelist];CREATE TABLE [scenelist]\r\n" +
                                   "([id] [varcher](20) NOT NULL,[scene_number] [text] NOT NULL, [scene_image] [text] NOT NULL ,\r\n" +
                                   "[scene_version] [text] NOT NULL, [scene_text] [text] NOT NULL, [function_space] [text],\r\n" +
                                   "[space_style] [text],[product_cate] [text],[scene_url] [text] Not Null,[scene_path] [text] NOT NULL,[scene_istour] [vercher](2) NOT NULL,[scene_clicksum][int](10),\r\n" +
                                   "[scene_area][varcher](20))";
        //用户和品牌关系表  
        string UserTable = "DROP TABLE IF EXISTS [userbrand];CREATE TABLE [userbrand]\r\n" +
                                   "([id] INTEGER PRIMARY KEY,[user_name] [text] NOT NULL, [brand_id] [varcher](20) NOT NULL,[permissions] [text] NOT NULL,[exptime][text],[role][vercher](1) NOT NULL)";

        //版本号表
        string VersionTable = "DROP TABLE IF EXISTS [dbversion];CREATE TABLE [dbversion]\r\n" +
                                   "([id] INTEGER PRIMARY KEY,[version] [text] NOT NULL)";

        try
        {
            // The Data folder is created first because the database file lives inside it.
            if (!System.IO.Directory.Exists(GlobalClass.persistentDataPath + "/Data"))
            {
                System.IO.Directory.CreateDirectory(GlobalClass.persistentDataPath + "/Data");
            }
            string dbPath = GlobalClass.persistentDataPath + "/Data/Data.db";
            // A missing file means first setup, so the version row and both tables are created in
            // one batch.
            if (!File.Exists(dbPath))
            {
                /** **数据库不存在，创建表**  **/
                SqliteConnection sqliteConnection = new SqliteConnection(Strcn);
                sqliteConnection.Open();
                // The version text is inlined into the insert. Because the table is new, this row
                // gets id 1, which is the row GetDBVersion reads.
                string createVersionTable = VersionTable + ";insert into dbversion (version) values ('" + version + "');";

                // The statements are joined with ';' and run as one command through the overload
                // that takes a connection. That overload throws on error, so the outer catch
                // reports it.
                string sql = createVersionTable + SceneTable + ";" + UserTable;
                ExecuteNonQuery(sql, sqliteConnection);
            }
            else
            {
                /** **数据库已存在，如果数据库版本与当前程序集数据库版本不符时，重建数据库。  ***/
                string dbversion = GetDBVersion();

                if (dbversion != version)
                {
                    SqliteConnection sqliteConnection = new SqliteConnection(Strcn);
                    sqliteConnection.Open();

                    string createVersionTable = VersionTable + ";insert into dbversion (version) values ('" + version + "');";

                    string sql = createVersionTable + SceneTable + ";" + UserTable;
                    ExecuteNonQuery(sql, sqliteConnection);

                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged in full and their message is shown to the user instead of being
            // rethrown.
            UnityEngine.Debug.Log(ex.ToString());
            UguiMessageBox.Show("提示", ex.Message, UguiMessageButtonStyle.Ok);
        }
    }
    /// <summary>
    /// 获取数据库版本
    /// </summary>
    /// <returns></returns>
    public static String GetDBVersion()
    {
        string sql = "select version from dbversion where id=1";
        try
        {
            // The catch turns any failure into an empty string, including a null table when
            // dbversion is absent and an empty table.
            return SelectDataBase(sql).Rows[0][0].ToString();
        }
        catch
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Opens the given connection if it is closed, runs the statement and closes the connection.
    /// There is no catch, so errors reach the caller.
    /// </summary>
    public static void ExecuteNonQuery(String sql, SqliteConnection conn)
    {
        if (conn.State == ConnectionState.Closed)
        {
            conn.Open();
        }
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.ExecuteNonQuery();
        conn.Close();
    }
    /// <summary>
    /// 执行场景库 新增、修改或删除 操作
    /// </summary>
    /// <param name="strsq">详细执行命令</param>
    /// <returns></returns>
    public Boolean ExecuteNonQueryInit(string strsq)
    {
        return ExecuteNonQueryInit(strsq, new SqliteParameter[0]);
    }
    /// <summary>
    /// Runs on the instance's already open SqlConn and leaves it open, so several writes can share
    /// one connection. Returns false on any exception; the constructor must have opened the
    /// connection first.
    /// </summary>
    private Boolean ExecuteNonQueryInit(string strsq, params SqliteParameter[] parameters)
    {
        try
        {
            SqliteCommand cmd = new SqliteCommand(strsq, SqlConn);
            cmd.Parameters.AddRange(parameters);
            cmd.ExecuteNonQuery();
            return true;
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// 新增场景
    /// </summary>
    /// <param name="ID">场景ID</param>
    /// <param name="Scene_Number">场景编号</param>
    /// <param name="Scene_Image">场景封面路径</param>
    /// <param name="Scene_Version">场景版本</param>
    /// <param name="Scene_Text">场景简单介绍</param>
    /// <param name="Function_Space">空间类型ID</param>
    /// <param name="Space_Style">空间风格ID</param>
    /// <param name="Product_Cate">商品品类ID</param>
    /// <param name="Scene_Url">场景URL路径</param>
    /// <param name="Scene_Path">场景本地路径</param>
    /// <param name="Scene_Istour">是否是全景</param>
    /// <param name="Scene_ClickSum">场景访问量</param>
    /// <param name="Scene_Area">场景面积</param>
    /// <returns></returns>
    public Boolean InsertScene(string ID, string Scene_Number, string Scene_Image, string Scene_Version, string Scene_Text, string Function_Space, string Space_Style, string Product_Cate, string Scene_Url, string Scene_Path, string Scene_Istour, string Scene_ClickSum, string Scene_Area)
    {
        // Skips the insert when the id already exists and still returns true, so true means the
        // scene is present afterwards, not that a row was written. An existing row is not updated.
        if (!SelectSceneByID(ID))
        {
            string sql = "insert into scenelist (id,scene_number,scene_image,scene_version,scene_text,function_space,space_style,product_cate,scene_url,scene_path,scene_istour,scene_clicksum,scene_area) " +
                "values (@id,@scene_number,@scene_image,@scene_version,@scene_text,@function_space,@space_style,@product_cate,@scene_url,@scene_path,@scene_istour,@scene_clicksum,@scene_area)";
           return ExecuteNonQueryInit(sql,
               new SqliteParameter("@id", ID),
               new SqliteParameter("@scene_number", Scene_Number),
               new SqliteParameter("@scene_image", Scene_Image),
               new SqliteParameter("@scene_version", Scene_Version),
               new SqliteParameter("@scene_text", Scene_Text),
               new SqliteParameter("@function_space", Function_Space),
               new SqliteParameter("@space_style", Space_Style),
               new SqliteParameter("@product_cate", Product_Cate),
               new SqliteParameter("@scene_url", Scene_Url),
               new SqliteParameter("@scene_path", Scene_Path),
               new SqliteParameter("@scene_istour", Scene_Istour),
               new SqliteParameter("@scene_clicksum", Scene_ClickSum),
               new SqliteParameter("@scene_area", Scene_Area));
        }
        else
            return true;
    }
    /// <summary>
    /// 判断用户名是否存在
    /// </summary>
    /// <param name="User_Name"></param>
    /// <returns></returns>
    public bool ExistsUser_Name(string User_Name)
    {
        string sql = "select id from userbrand where user_name=@user_name";
        // Same first-row test as SelectUserByName, but on the instance connection, which stays
        // open for the write that follows. Errors are not caught.
        SqliteCommand cmd = new SqliteCommand(sql, SqlConn);
        cmd.Parameters.Add(new SqliteParameter("@user_name", User_Name));
        SqliteDataReader sdr = cmd.ExecuteReader();
        bool Exists = sdr.Read();
        sdr.Close();
        cmd.Dispose();
        if (Exists)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 判断场景是否存在
    /// </summary>
    /// <param name="SceneId"></param>
    /// <returns></returns>
    public bool SelectSceneByID(string SceneId)
    {
        // Used by InsertScene on the same open connection; returns whether any row has this id.
        string sql = "select id from scenelist where id=@id";
        SqliteCommand cmd = new SqliteCommand(sql, SqlConn);
        cmd.Parameters.Add(new SqliteParameter("@id", SceneId));
        SqliteDataReader sdr = cmd.ExecuteReader();
        bool Exists = sdr.Read();
        sdr.Close();
        cmd.Dispose();
        if (Exists)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
      /// <summary>
      /// 更新场景播放量
      /// </summary>
      /// <param name="ID"></param>
      /// <param name="ClickSum"></param>
      /// <returns></returns>
    public bool UpdateSceneClick(string ID,string ClickSum)
    {
        // Overwrites the count with the given value, whereas AddSceneClick adds one to the stored
        // count.
        string sql = "update scenelist set scene_clicksum=@scene_clicksum where id=@id";
        return ExecuteNonQueryInit(sql, new SqliteParameter("@scene_clicksum", ClickSum), new SqliteParameter("@id", ID));
    }
}
