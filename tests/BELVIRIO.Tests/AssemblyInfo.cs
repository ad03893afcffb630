using Xunit;

// The Silverlight stand-in has one application, one dispatcher and one focus, as the plug-in
// does, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
