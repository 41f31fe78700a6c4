/*
 * Treats only ResponseStatus values above zero as success; zero and negative values fail.
 */
namespace GooglePlayGames.BasicApi
{
    public class CommonTypesUtil
    {
        public static bool StatusIsSuccess(ResponseStatus status)
        {
            return (status > 0);
        }
    }
}
