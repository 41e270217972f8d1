/*
 * Serializable user record with name and password properties, plus a helper that swaps quote
 * characters.
 */
using System;
using System.Windows.Forms;
namespace dalretix
{
    [Serializable]
    public class User {
        public string userName { set; get; }
        public string passWrod { set; get; }

        public string checkHtml(string value)
        {
            // Each single quote becomes a double quote, so a'b returns a"b.
            return value.Replace("'", "\"");

        }
        public void show(){
            string data = "kd'kkj','ksjdlfj'ldjfskdf,'lkljl'";
            Console.WriteLine(checkHtml(data));
        }
    }
   
}
