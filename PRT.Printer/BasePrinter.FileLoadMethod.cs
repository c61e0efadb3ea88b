/*
 * Clears a caller's dictionary and refills it with two file load options, keyed "0" and "1" and
 * titled by a localized text numbered 1 or 2.
 */
using System.Collections.Generic;

namespace PRT.Printer
{
    public partial class BasePrinter
    {

        public void GetFileLoadMethodInfo(ref Dictionary<string, string> fileLoadMethods)
        {

            // The keys are copied first because removing entries while enumerating the
            // dictionary's own key collection would throw.
            List<string> keyList = new List<string>(fileLoadMethods.Keys);//获取所有Key

            //删除Value
            foreach (string key in keyList)
            {
                fileLoadMethods.Remove(key);
            }

            //增加 Value

            fileLoadMethods.Add(this.GetFileLoadMethod_ValueS_01(), this.GetFileLoadMethod_Title_01());
            // All earlier entries are gone, so neither Add can hit a duplicate key.
            fileLoadMethods.Add(this.GetFileLoadMethod_ValueS_02(), this.GetFileLoadMethod_Title_02());

        }


        public string GetFileLoadMethod_ValueS_01()
        {
            return "0";
        }

        public string GetFileLoadMethod_ValueS_02()
        {
            return "1";
        }

        public string GetFileLoadMethod_Title_01()
        {
            return GlobalCmnVar.StringFullReplace(GlobalLangVar.SLang_All_00210275_51, "{[0]}",  "1");
        }

        public string GetFileLoadMethod_Title_02()
        {
            // Same text as option 1, numbered 2 and marked UTF-8.
            return GlobalCmnVar.StringFullReplace(GlobalLangVar.SLang_All_00210275_51, "{[0]}", "2") + "(UTF-8)";
        }



    }
}
