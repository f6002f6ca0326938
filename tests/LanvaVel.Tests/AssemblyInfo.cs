using Xunit;

// The tests share the registry and the environment variables that DirectoryManager reads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
