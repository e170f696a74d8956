// The engine stand-in keeps one scene, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestSettings
{
    // No request may leave the machine: a game started in-process without a server stand-in sends its HTTP
    // (the client's fixed hosts) to a closed loopback port.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
    }
}
