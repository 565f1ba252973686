/*
 * Manages a per-user SQLite database of saved plans and a model list, keyed by the current user
 * held in static fields. The connection string is rebuilt from User_Name on every call, so
 * changing User_Name moves all later reads and writes to that user's file. CreatUserSceneDataBase
 * creates the file and its two tables the first time. After that, each helper opens a fresh
 * connection per call, and plan rows are also scoped to the current Brand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Mono.Data.Sqlite;
using System.IO;
using UnityEngine;

public class UserDataHelper {
    //当前用户
    public static string User_Name = "demo001";
    //当前品牌
    public static string Brand = "65";
    //当前APP品牌权限
    public static string AppBrand = "65";
    //当前用户权限
    public static string Permissions = "1111";
    //当前用户性别
    public static string Sex = "男";
    //当前用户姓名
    public static string PeopleName = "demo001";
    //当前用户手机号
    public static string PhoneNumber = "00000000000";
    //当前品牌名称
    public static string Brand_Name = "示例商城";
    //设计师角色类型：8：整体 9：产品 3：企业
    public static string Role = "1";
    //登录方式 1：正常登录；2：访客登录
    public static string Loginway = "1";
    //到期时间
    public static DateTime ExpirationTime;
    /// <summary>
    /// 获取当前dbhelper数据库链接名
    /// </summary>
    /// <returns></returns>
    public static string GetConnString()
    {
        // For User_Name "demo001" this resolves to persistentDataPath +
        // "/User/demo001/Data/Data.db".
        return "data source=" + GlobalClass.persistentDataPath + "/User/" + User_Name + "/Data/Data.db";
    }
    /// <summary>
    /// 用户执行用户数据库 新增、修改或删除 操作
    /// </summary>
    /// <param name="strsq"></param>
    /// <returns></returns>
    public static bool ExecuteNonQuery(string strsq)
    {
        return ExecuteNonQuery(strsq, new SqliteParameter[0]);
    }
    /// <summary>
    /// Returns true when no exception occurs, even if no row matched. On any failure it closes the
    /// connection and returns false.
    /// </summary>
    private static bool ExecuteNonQuery(string strsq, params SqliteParameter[] parameters)
    {
        SqliteConnection SqlConn = new SqliteConnection(GetConnString());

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
            SqlConn.Close();
            return false;
        }
    }

    public static DataTable SelectDataBase(string sql)
    {
        return SelectDataBase(sql, new SqliteParameter[0]);
    }
    /// <summary>
    /// Copies the whole result into a DataTable by column name and position. An empty result gives
    /// a table with zero rows, and any failure gives null.
    /// </summary>
    private static DataTable SelectDataBase(string sql, params SqliteParameter[] parameters)
    {
        SqliteConnection SqlConn = new SqliteConnection(GetConnString());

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
            return dt;
        }
        catch
        {
            SqlConn.Close();
            return null;
        }
    }
    /// <summary>
    /// 通过方案名称来判断方案是否存在
    /// </summary>
    /// <param name="PlanName"></param>
    /// <returns></returns>
    public static bool SelectPlanByName(string PlanName)
    {
        // Matches on both the plan name and the current Brand, so the same name can exist under
        // different brands.
        string sql = "select id from userplan where plan_name=@plan_name and user_brand=@user_brand";
        SqliteConnection SqlConn = new SqliteConnection(GetConnString());
        SqlConn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, SqlConn);
        cmd.Parameters.Add(new SqliteParameter("@plan_name", PlanName));
        cmd.Parameters.Add(new SqliteParameter("@user_brand", Brand));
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
    /// 插入方案
    /// </summary>
    /// <param name="PlanName"></param>
    /// <param name="SceneNumber"></param>
    /// <param name="PlanTime"></param>
    /// <returns></returns>
    public static bool InsertPlan(string PlanName, string SceneNumber, string PlanTime)
    {
        // Inserts only when no plan with this name exists for the brand. An existing plan returns
        // true unchanged, so its scene number and time are not refreshed.
        if (!SelectPlanByName(PlanName))
        {
            string sql = "insert into userplan (user_brand,plan_name,scene_number,plan_time) values (@user_brand,@plan_name,@scene_number,@plan_time)";
            return ExecuteNonQuery(sql,
                new SqliteParameter("@user_brand", Brand),
                new SqliteParameter("@plan_name", PlanName),
                new SqliteParameter("@scene_number", SceneNumber),
                new SqliteParameter("@plan_time", PlanTime));
        }
        else
            return true;
    }
    /// <summary>
    /// 删除方案
    /// </summary>
    /// <param name="PlanName"></param>
    /// <returns></returns>
    public static bool DeletePlan(string PlanName)
    {
        // Removes only the current brand's rows with that name, including every duplicate.
        string sql = "delete from userplan where plan_name=@plan_name and user_brand=@user_brand";
        return ExecuteNonQuery(sql, new SqliteParameter("@plan_name", PlanName), new SqliteParameter("@user_brand", Brand));
    }
    /// <summary>
    /// 获取方案列表
    /// </summary>
    /// <returns></returns>
    public static DataTable GetPlan()
    {
        // Returns the current brand's plans, newest id first.
        string sql = "select * from userplan where user_brand=@user_brand order by id desc";
        return SelectDataBase(sql, new SqliteParameter("@user_brand", Brand));
    }

    /// <summary>
    /// 判断模型是否存在JIN清单列表里
    /// </summary>
    /// <param name="name">模型名称（不带后缀）</param>
    /// <returns></returns>
    public static bool ExistsModeByName(string name)
    {
        string sql = "select * from modelist where mode_name=@mode_name";
        // The using block disposes the connection on both return paths.
        using (SqliteConnection SqlConn = new SqliteConnection(GetConnString()))
        { 
             SqlConn.Open();
             SqliteCommand cmd = new SqliteCommand(sql, SqlConn);
             cmd.Parameters.Add(new SqliteParameter("@mode_name", name));
             SqliteDataReader sdr = cmd.ExecuteReader();
             if (sdr.Read())
             {
                return true;
             }
             return false;
        }
    }
    /// <summary>
    /// 插入模型到JIN清单
    /// </summary>
    /// <param name="Mode_Name"></param>
    /// <param name="Mode_Type"></param>
    /// <returns></returns>
    public static bool InsertMode(string Mode_Name, string Mode_Type)
    {
        //先查询模型JIN清单里是否包含此模型
        if (!ExistsModeByName(Mode_Name))
        {
            // A name already listed returns true without changing its type.
            string sql = "insert into modelist (mode_name,mode_type) values (@mode_name,@mode_type)";
            return ExecuteNonQuery(sql, new SqliteParameter("@mode_name", Mode_Name), new SqliteParameter("@mode_type", Mode_Type));
        }
        else
            return true;
    }
    /// <summary>
    /// 根据模型名称删除JIN模型清单中的模型物体
    /// </summary>
    /// <param name="Mode_Name"></param>
    /// <returns></returns>
    public static bool DeleteModeByName(string Mode_Name)
    {
        string sql = "delete from modelist where mode_name=@mode_name";
        return ExecuteNonQuery(sql, new SqliteParameter("@mode_name", Mode_Name));
    }
    /// <summary>
    /// 根据模型类型列出模型
    /// </summary>
    /// <param name="Mode_Type">模型类型</param>
    /// <returns></returns>
    public static DataTable SelectModeByType(string Mode_Type)
    {
        // Sorted by name; returns null if the query fails.
        string sql = "select mode_name,mode_type from modelist where mode_type=@mode_type order by mode_name";
        return SelectDataBase(sql, new SqliteParameter("@mode_type", Mode_Type));
    }
    /// <summary>
    /// 获取对应类型的模型数量
    /// </summary>
    /// <param name="Mode_Type"></param>
    /// <returns></returns>
    public static int GetModeSumByType(string Mode_Type)
    {
        string sql = "select count(id) from modelist where mode_type=@mode_type";
        // A count always yields one row, so Rows[0][0] exists when the query succeeds. A failed
        // query gives null, and this line then throws.
        return int.Parse(SelectDataBase(sql, new SqliteParameter("@mode_type", Mode_Type)).Rows[0][0].ToString());
    }

    /// <summary>
    /// 创建用户场景数据表
    /// </summary>
    public static void CreatUserSceneDataBase()
    {
        try
        {
            // The user's Data folder is created first because the database file lives inside it.
            if (!System.IO.Directory.Exists(GlobalClass.persistentDataPath + "/User/" + User_Name + "/Data"))
            {
                System.IO.Directory.CreateDirectory(GlobalClass.persistentDataPath + "/User/" + User_Name + "/Data");
            }
            string dbPath = GlobalClass.persistentDataPath + "/User/" + User_Name + "/Data/Data.db";
            // Tables are created only when the file is missing. An existing file is left as it is,
            // so schema changes never reach it.
            if (!System.IO.File.Exists(dbPath))
            {
                // CreateFile makes an empty database file. CreateTable then opens it through
                // GetConnString, which resolves to the same path as long as User_Name is
                // unchanged.
                SqliteConnection.CreateFile(dbPath);
                SqliteConnectionStringBuilder SQLconn = new SqliteConnectionStringBuilder();
                SQLconn.DataSource = dbPath;

                //方案表
                string Plan = "DROP TABLE IF EXISTS [userplan];CREATE TABLE [userplan]\r\n" +
                                   "([id] INTEGER PRIMARY KEY,[user_brand] [text] NOT NULL,[plan_name] [text] NOT NULL,[scene_number] [text] NOT NULL,[plan_time] [text] NOT NULL)";
                //模型列表表
                string Mode= "DROP TABLE IF EXISTS [modelist];CREATE TABLE [modelist]\r\n" +
                                   "([id] INTEGER PRIMARY KEY,[mode_name] [text] NOT NULL,[mode_type] [text] NOT NULL)";

                // Each table script runs on its own connection. If the first one throws, the
                // second is skipped and the error is shown in a message box.
                CreateTable(Plan);
                CreateTable(Mode);
            }
        }
        catch (Exception ex)
        {
            UguiMessageBox.Show("提示", ex.Message, UguiMessageButtonStyle.Ok);
        }
    }
    /// <summary>
    /// 创建数据表
    /// </summary>
    /// <param name="sql"></param>
    public static void CreateTable(String sql)
    {
        // There is no catch here, so errors reach the caller; CreatUserSceneDataBase shows them to
        // the user.
        SqliteConnection conn = new SqliteConnection(GetConnString());
        conn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.ExecuteNonQuery();
        conn.Close();
    }
}
