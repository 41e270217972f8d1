using Microsoft.Win32; //导入对应的命名空间
using System;

namespace dalretix
{
    /// <summary>
    /// 注册表操作
    /// </summary>
    public class RegisterOperate
    {
        /// <summary>
        /// 增加注册表数据
        /// </summary>
        public static void SetRegEditData(string strName,string strValue)
        {
            // Any failure, including lack of rights to write under HKLM or a missing key, is only
            // logged, so callers cannot tell whether the value was written.
            try
            {
                RegistryKey lm = Registry.LocalMachine; //定义RegistryKey 节点指向注册表节点
                // Creating the subkey first makes the later OpenSubKey succeed on machines where
                // the feature key has never existed.
                lm.CreateSubKey("Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION").Close();//自定义创建的子项
                RegistryKey key = lm.OpenSubKey("Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION", true);
                // The value is stored as DWord, so strValue must parse as a number or SetValue
                // throws and the catch logs it.
                key.SetValue(strName, strValue, RegistryValueKind.DWord);//(增加的数据项，数据项值)
                key.Close();
            }
            catch (Exception e)
            {
                LocalData.wlogMsg("添加注册表项改善Webbroser" + e.Message, "系统提示");
            }
        }

        /// <summary>
        /// 修改注册表数据
        /// </summary>
        public static void ModifyRegEditData(string strName, string strValue)
        {
            try
            {
                RegistryKey lm = Registry.LocalMachine;//定义RegistryKey 节点指向注册表节点
                // Unlike SetRegEditData this does not create the key; if it is absent key is null
                // and the catch only logs.
                RegistryKey key = lm.OpenSubKey("Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION", true); //成功之后再创建open(打开)
                // Written as DWord, the kind this key takes, as SetRegEditData does.
                key.SetValue(strName, strValue, RegistryValueKind.DWord); //(修改数据项，修改的数据值)
                key.Close();
            }
            catch (Exception e)
            {
                LocalData.wlogMsg("修改注册表项改善Webbroser" + e.Message, "系统提示");
            }

        }

        /// <summary>
        /// 查询指定键值是否存在
        /// </summary>
        /// <returns></returns>
        public static bool IsExist(string strName)
        {
            bool isExist = false;
            try
            {
                isExist = false;
                RegistryKey lm = Registry.LocalMachine;
                // Opened read-only: only the names are read, so no write rights are needed.
                RegistryKey key = lm.OpenSubKey("Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION", false);
                string[] names = key.GetValueNames();//取得该项下所有键值名称的序列，并返回到字符串数组中
                key.Close();
                foreach (string item in names)//遍历整个数组
                {
                    if (item == strName)
                    {
                        isExist = true;
                        return isExist;
                    }
                }
                return isExist;
            }
            catch (Exception e)
            {
                LocalData.wlogMsg("查找注册表项改善Webbroser" + e.Message, "系统提示");
                return false;
            }
        }

        /// <summary>
        /// 查询IE浏览器版本
        /// </summary>
        /// <returns></returns>
        public static int SeleIEVersion()
        {
            int version;
            try
            {
                version = 6;
                RegistryKey lm = Registry.LocalMachine;
                // If this key is missing or cannot be opened, the catch yields the default of 6.
                RegistryKey key = lm.OpenSubKey("Software\\Microsoft\\Internet Explorer\\", false);
                string[] names = key.GetValueNames();//取得该项下所有键值名称的序列，并返回到字符串数组中
                foreach (string item in names)//遍历整个数组
                {

                    if (item.Equals("Version"))
                    {
                        // Only the first character is read, so a version such as "11.0" gives 1
                        // and "9.11" gives 9.
                        version = Convert.ToInt32(key.GetValue("Version").ToString().Substring(0, 1));
                        return version;
                    }
                }
                return version;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 6;
            }
        }
    }
}
