// The Android stand-in's main thread: a single thread that runs what is posted to it, in order,
// as the app's SynchronizationContext. It counts the async operations started on it (the pages'
// async void handlers), so the launcher and the tests can wait until the app's work is done.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.App
{
    public sealed class ThreadPrincipal : SynchronizationContext
    {
        private readonly object trava = new object();
        private readonly Queue<Action> fila = new Queue<Action>();
        private readonly Thread thread;
        private int operacoes;
        private bool executando;

        public ThreadPrincipal()
        {
            thread = new Thread(Laco) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>What the app threw and did not catch, as Android would report a crash.</summary>
        public List<Exception> Erros { get; } = new List<Exception>();

        public bool NaThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (trava)
            {
                fila.Enqueue(() => d(state));
                Monitor.PulseAll(trava);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Executar(() => d(state));
        }

        public override void OperationStarted()
        {
            lock (trava)
                operacoes++;
        }

        public override void OperationCompleted()
        {
            lock (trava)
            {
                operacoes--;
                Monitor.PulseAll(trava);
            }
        }

        /// <summary>Runs the action on the main thread and returns when it has run.</summary>
        public void Executar(Action acao)
        {
            if (NaThread)
            {
                acao();
                return;
            }
            Exception erro = null;
            using (var feito = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { acao(); }
                    catch (Exception e) { erro = e; }
                    finally { feito.Set(); }
                }, null);
                feito.Wait();
            }
            if (erro != null)
                throw new InvalidOperationException("O aplicativo parou: " + erro.Message, erro);
        }

        /// <summary>Waits until nothing is queued or running and no async operation is pending.</summary>
        public void AguardarOcioso(TimeSpan limite)
        {
            var fim = DateTime.UtcNow + limite;
            lock (trava)
            {
                while (fila.Count > 0 || executando || operacoes > 0)
                {
                    var resta = fim - DateTime.UtcNow;
                    if (resta <= TimeSpan.Zero || !Monitor.Wait(trava, resta))
                        throw new TimeoutException("O aplicativo não terminou o que fazia em " + limite.TotalSeconds + " s.");
                }
            }
        }

        private void Laco()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action acao;
                lock (trava)
                {
                    while (fila.Count == 0)
                        Monitor.Wait(trava);
                    acao = fila.Dequeue();
                    executando = true;
                }
                try
                {
                    acao();
                }
                catch (Exception e) when (!(e is ThreadAbortException))
                {
                    Erros.Add(e);
                    Console.Error.WriteLine("O aplicativo parou: " + e);
                }
                finally
                {
                    lock (trava)
                    {
                        executando = false;
                        Monitor.PulseAll(trava);
                    }
                }
            }
        }
    }
}
