/*
 * Loads assemblies from paths under IVal.BasePath and keeps them, and objects created from their
 * types, in two separately numbered dictionaries. A caller first gets a library ID from loadDll
 * and then an object ID from creatObject. It passes both IDs to doFunction to call an instance
 * method by name. doStaticFunction needs only the library ID. Both invoke methods catch failures,
 * print them to the console and return null, so a null result can mean either a failure or a
 * method that returned nothing.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Reflection;
using System.Windows.Forms;
namespace belroLor.js
{

    /**
     * ActionGame JS
     */
    public class JDll
    {


        private Dictionary<long, Assembly> hashMap;

        /// <summary>
        /// Object IDs come from their own counter, objMax, so library 0 and object 0 can exist at
        /// the same time.
        /// </summary>
        private Dictionary<long, Object> objMap;

        private long max;

        private long objMax;


        public JDll()
        {
            this.max = 0;
            this.objMax = 0;
            hashMap = new Dictionary<long, Assembly>();
            objMap = new Dictionary<long, Object>();
        }

        /**
         * 加载Dll文件
         * @param path 路径
         * @return 结果
         */
        public long loadDll(string path)
        {
            // Plain string concatenation adds no separator, so path must fit the way BasePath
            // ends.
            string path1 = IVal.BasePath + path;
            try
            {
                Assembly asm = Assembly.LoadFrom(path1);
                var hc = max;
                hashMap.Add(hc, asm);
                max++;
                return hc;
            }
            catch
            {
                // Any load failure is replaced by a new Exception whose message carries the
                // relative path.
                throw new Exception("读取文件错误"+path);
            }
        }

        /**
         * 创建对象
         * @param id 库文件id
         * @param nameSpace 命名空间
         * @return 存储ID
         * @throws Exception 异常
         */
        public long creatObject(long id,string nameSpace)
        {
            try
            {
                if (hashMap.ContainsKey(id))
                {
                    // nameSpace must be a full type name. Assembly.GetType returns null when no
                    // type matches, and CreateInstance then throws. That throw is caught below and
                    // turned into the same message.
                    Type t = hashMap[id].GetType(nameSpace);
                    // Needs a public parameterless constructor on the type.
                    object m = Activator.CreateInstance(t);
                    var hc = objMax;
                    objMap.Add(hc, m);
                    objMax++;
                    return hc;
                }else
                {
                    // An unknown library ID lands here. This throw is also caught below and
                    // rethrown with the same message.
                    throw new Exception("命名空间错误！"+nameSpace);
                }
            }
            catch
            {
                throw new Exception("命名空间错误！"+nameSpace);
            }
        }

        /**
         * 执行一个方法
         * @param id C#库文件ID
         * @param objId 对应的模块ID
         * @param fname 名称
         * @param ftp 参数
         * @param args 参数
         * @return 结果
         */
        public Object doFunction(long id,long objId,string fname,string ftp,params Object[] args)
        {
            if (hashMap.ContainsKey(id))
            {
                try
                {
                    // A one-element array holding null becomes null, so Invoke treats the call as
                    // having no parameters.
                    if(args.Length == 1 && args[0] == null)
                    {
                        args = null;
                    }
                    if (objMap.ContainsKey(objId))
                    {
                        Type t = objMap[objId].GetType();
                        MethodInfo mi = null;
                        // ftp is a '|'-separated list of type names, each resolved with
                        // Type.GetType. For example, "System.Int32|System.String" selects the
                        // (int, string) overload.
                        string[] types = ftp.Split('|');
                        // Splitting an empty string yields one empty entry, so this check turns ""
                        // into zero types and matches the parameterless overload.
                        if(ftp == "")
                        {
                            types = new string[0];
                        }
                        if(types == null)
                        {
                            mi = t.GetMethod(fname);
                        }else
                        {
                            Type[] tp = new Type[types.Length];
                            for(int i=0;i<tp.Length;i++)
                            {
                                tp[i] = Type.GetType(types[i]);
                            }
                            mi = t.GetMethod(fname,tp);
                        }
                        // If no overload matched, mi is null and this call throws. The exception
                        // is caught below, logged, and the method returns null.
                        return mi.Invoke(objMap[objId], args);
                    }
                    else
                    {
                        Console.WriteLine("[ERROR]不能执行方法"+fname+"因为ojbId不存在！");
                    }

                }
                catch(Exception e)
                {
                    Console.WriteLine("[ERROR]"+e.Message);
                }
            }
            return null;
        }

        /**
         * 执行一个静态方法
         * @param id 库id
         * @param nameSpace 命名空间
         * @param fname 方法名
         * @param args 参数
         * @return 结果
         */
        public Object doStaticFunction(long id,string nameSpace,string fname,params Object[] args)
        {
            if (hashMap.ContainsKey(id))
            {
                try
                {
                    if (args.Length == 1 && args[0] == null)
                    {
                        args = null;
                    }
                    Type t = hashMap[id].GetType(nameSpace);
                    // Only public static methods are searched. The overload is chosen from the
                    // runtime types of args.
                    var r = t.InvokeMember(fname, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, args);
                    return r;
                }
                catch (Exception e)
                {
                    Console.WriteLine("[ERROR]" + e.Message);
                }
            }
            return null;
        }
    }
}
