/*
 * Produces a word-based digest. The string's ASCII bytes are hashed with MD5, the hash is rehashed
 * as many times as the sum of its own bytes, and each final byte is replaced by a word from an
 * embedded text.
 */
using System.Security.Cryptography;
using System.Text;

namespace Fenrinor.Infra
{
    public class UTHash
    {
        public static string Md5(string source)
        {
            // Characters outside ASCII encode as '?', so different non-ASCII inputs can give the
            // same result.
            byte[] buffer = Md5(System.Text.Encoding.ASCII.GetBytes(source));
            // The byte sum of a 16-byte MD5 hash lies between 0 and 4080, and the loop below runs
            // exactly that many extra rounds; a hash whose bytes sum to 1000 is rehashed 1000
            // times.
            int sum = 0;
            foreach (byte b in buffer)
            {
                sum += b;
            }
            while (sum-- > 0)
            {
                buffer = Md5(buffer);
            }
            return ByteArrayToProza(buffer);
        }
        private static byte[] Md5(byte[] buffer) { 
            return new MD5CryptoServiceProvider().ComputeHash(buffer);
        }

        /// <summary>
        /// Each byte value from 0 to 255 indexes the word list directly, and every word is followed
        /// by a space, so 16 bytes give 16 words with a trailing space.
        /// </summary>
        private static string ByteArrayToProza(byte[] arrInput)
        {
            string[] arrOutput = GetProza();
            int i;
            StringBuilder sOutput;
            //can handle 8 bits values (arrInput.Length = 16)
            sOutput = new StringBuilder(arrInput.Length);
            for (i = 0; i < arrInput.Length; i++)
            {
                sOutput.AppendFormat("{0} ", arrOutput[((byte)(arrInput[i]))]);
            }
            return sOutput.ToString();
        }

        //https://nl.wikipedia.org/wiki/Doesburg

        private static string[] GetProza()
        {
            // Splitting on spaces with a count of 256 returns at most 256 entries; when the text
            // holds more words, the last entry carries the rest of the text unsplit, and empty
            // entries from double spaces are dropped.
            return
                @"Doesburg ontving stadsrechten in 1237, een jaar later dan nabijgelegen Doetinchem. Door de strategische ligging aan de monding van de Oude IJssel en de Gelderse IJssel, is Doesburg lange tijd een belangrijke vestingstad geweest. Tevens had Doesburg een belangrijke economische en bestuurlijke functie. De Martinikerk met een 94 meter hoge toren getuigt nog van de toenmalige voorspoed. Door allerlei oorzaken, waaronder de verzanding van de IJssel, nam de welvaart in Doesburg na de 15e eeuw af. Doesburg veranderde in een slaperig provinciestadje en zou dat tot na de oorlog blijven. Dit had ook zijn voordelen, de historische binnenstad met zijn vele monumenten bleef goed bewaard. De stad werd daarom in 1974 als beschermd stadsgezicht aangewezen. Omdat Doesburg tot 1923 officieel een vestingstad was, was stadsuitbreiding niet mogelijk. Na de Tweede Wereldoorlog werd de stad snel uitgebreid. In de jaren '50 werd aan de oostelijke zijde van de stad de wijk Molenveld gebouwd. In de jaren zestig volgde de wijk De Ooi. Ten zuiden van de Oude IJssel volgden in de jaren '70 en '80 de wijk Beinum, recent is ten zuiden van Beinum de wijk Campstede gebouwd. Aan het begin van de 21e eeuw is aan de IJsselkade een nieuwe woonwijk verrezen van 44 woningen en 124 appartementen onder architectuur van de italiaanse architect Adolfo Natalini. In 2007 wordt daar begonnen met de bouw van een hotel. Doesburg heeft verscheidene vaderlandse figuren binnen haar muren gekend waaronder zeeheld Jan van Kinsbergen, de familie Verhuell waarnaar de Verhuellweg is vernoemd (en niet Verheulsweg zoals elders in de gegevens over Doesburg staat vermeld)."
                .Split(new string[] { " " }, 256, System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
