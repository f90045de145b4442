using Xunit;

// The engine stand-in is one static world: its tests run one after another.
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection
{
}
