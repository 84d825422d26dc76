/*
 * Pairs an experiment with a random number as a Seed and serializes it. Seeder draws numbers from
 * one Random seeded by the time of day. Seed compares and hashes by both fields. It writes the
 * experiment as its enum name followed by the int, and ReadFromStream parses those back in the
 * same order.
 */
namespace Chicken.Seeds
{
    using System;
    using System.IO;

    using Chicken.Extensions;

    public class Seeder
    {
        private Random _random;

        public Seeder()
        {
            // Milliseconds since midnight (at most 86,399,999) fit in an int; two Seeders made in
            // the same millisecond yield the same sequence.
            _random = new Random((int)DateTime.Now.TimeOfDay.TotalMilliseconds);
        }

        public Seed RandomSeedForExperiment(EExperiment expName)
        {
            // SeedNb falls in 0..99,999.
            return new Seed { ExperimentName = expName, SeedNb = _random.Next(100000) };
        }
    }

    public class Seed
    {
        public EExperiment ExperimentName;
        public int SeedNb;
        
        public override string ToString()
        {
            return ExperimentName + " " + SeedNb;
        }

        public override int GetHashCode()
        {
            // XOR of both hashes, so equal seeds always hash equally.
            return ExperimentName.GetHashCode() ^ SeedNb.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // A null or non-Seed argument fails this check and returns false.
            if (obj is Seed)
            {
                var b = obj as Seed;
                return b.ExperimentName.Equals(ExperimentName) && b.SeedNb.Equals(SeedNb);
            }
            return false;
        }

        public void WriteToStream(BinaryWriter writer)
        {
            // The experiment is stored by name, and ReadFromStream maps it back by name.
            string seedStr = Enum.GetName(typeof(EExperiment), this.ExperimentName);
            writer.WriteUtf8String(seedStr);
            writer.Write(this.SeedNb);
        }

        public static Seed ReadFromStream(BinaryReader reader)
        {
            var b = new Seed();
            string expName = reader.ReadUtf8String(100);
            // Case-insensitive parse; a name with no matching EExperiment member makes Enum.Parse
            // throw.
            b.ExperimentName = (EExperiment)Enum.Parse(typeof(EExperiment), expName, true);
            b.SeedNb = reader.ReadInt32();
            return b;
        }

        public int ByteCount
        {
            get
            {
                string seedStr = Enum.GetName(typeof(EExperiment), this.ExperimentName);
                // UTF-8 length of the name plus a fixed 8; a six-letter ASCII name gives 14.
                return (System.Text.Encoding.UTF8.GetByteCount(seedStr)
                    + 8);
            }
        }
    }
}
