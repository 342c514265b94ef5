// Stand-in for Google Play Games (GooglePlayGames.BasicApi): the client configuration builder and the data source values.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public enum DataSource
    {
        ReadCacheOrNetwork
    }
}
